/*
 * Logs two warnings that the plugin is unavailable on this platform, naming the calling method,
 * which it finds by walking the call stack.
 */
namespace SponsorPay
{
    public class SPUtils
    {
        public static void printWarningMessage()
        {
            UnityEngine.Debug.Log("WARNING: SponsorPay plugin is not available on this platform.");
            UnityEngine.Debug.Log("WARNING: the \"" + GetMethodName() + "\" method does not do anything");
        }
        
        private static string GetMethodName()
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace ();
            // Frame 0 is GetMethodName and frame 1 is printWarningMessage, so frame 2 is the
            // method that called printWarningMessage.
            System.Diagnostics.StackFrame sf = st.GetFrame (2);
            
            return sf.GetMethod().Name;
        }
    }
}
