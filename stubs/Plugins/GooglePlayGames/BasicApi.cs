// Stand-in for the Google Play Games plugin's GooglePlayGames.BasicApi app state interfaces.
namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
    }

    public interface AppStateClient
    {
    }
}
