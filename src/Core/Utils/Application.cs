/*
 * Reports the application version as S3Manager gives it.
 */
namespace Core.Utils
{
    public static class Application
    {
        public static string GetApplicationVersion()
        {
            return S3Manager.GetApplicationVersion();
        }
    }
}
