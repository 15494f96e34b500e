/*
 * Starts Facebook initialization on construction and signs the player in once it has finished,
 * reporting the result through success and failure actions. A sign-in asked for before
 * initialization completes is handed to a coroutine that waits for OnInitComplete to set the flag
 * and then retries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using JsonFx.Json;

public class FacebookSignIn
{
    private bool _initComplete;
    public FacebookHandler _FBActions;

    public Action OnSignInSuccess;
    public Action OnSignInFailed;

    public bool IsSignedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public FacebookSignIn()
    {
        FB.Init(OnInitComplete, OnHideUnity);
        _FBActions = new FacebookHandler();
    }

    public void SignIn(Action onSuccess, Action onFailed)
    {
        OnSignInSuccess = onSuccess;
        OnSignInFailed = onFailed;

        if(_initComplete)
        {
            // Requests the email and publish permissions; the outcome arrives in SingInCallback.
            FB.Login("email,publish_actions", SingInCallback);
        }
        else
        {
            // The coroutine runs through GameManager because this class cannot start one itself.
            GameManager.Instance.CoroutineProvider(SignInCoroutine(onSuccess, onFailed));
        }
    }

    public void SignOut()
    {
        // Before initialization finishes, signing out does nothing.
        if(_initComplete)
        {
            FB.Logout();
        }
    }

    IEnumerator SignInCoroutine(Action onSuccess, Action onFailed)
    {
        // Polls once per fixed-update step; the retried SignIn then takes the FB.Login branch
        // because the flag is set.
        while(!_initComplete)
            yield return new WaitForFixedUpdate();

        SignIn(onSuccess, onFailed);
    }

    void SingInCallback(FBResult result)
    {
        if(result.Error != null)
        {
            Debug.Log(String.Format("Error Response: {0}", result.Error));
            if(OnSignInFailed != null)
            {
                OnSignInFailed();
            }
        }
        else if(!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
            if(OnSignInFailed != null)
            {
                OnSignInFailed();
            }
        }
        else
        {
            Debug.Log("Login was successful!");

            if(OnSignInSuccess != null)
            {
                OnSignInSuccess();
            }
        }
    }

    void OnInitComplete()
    {
        _initComplete = true;
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }
}
