/*
 * Single bool check that decides whether a push request is due.
 */
namespace PushNotifications
{
    public interface IPushRequestChecker
    {
        bool CheckPushRequest(); 
    }
}
