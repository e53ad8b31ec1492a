/*
 * Sends the player's consent answer as a POST to gdpr/agreed, with the consent version, the answer
 * and a millisecond time as arguments, queued on the Server singleton under this server's request
 * group.
 */
using Core.Utils;
using Kanga;

namespace KangaServer
{
    /// <summary>
    /// Tells the server the player's consent answer.
    /// </summary>
    public class GDPRServer : BaseServer
    {
        public const string GDPR_AGREED_ENDPOINT = "gdpr/agreed";

        public GDPRServer(RequestBaseBehaviour owner) : base(owner)
        {
        }

        public void UpdateGDPRAgreed(string version, bool agreed, long timeMs)
        {
            Request request = new Request { method = "POST", endpoint = GDPR_AGREED_ENDPOINT };
            request.requestData.args["version"] = version;
            request.requestData.args["agreed"] = agreed;
            request.requestData.args["time"] = timeMs;
            MonoSingleton<Server>.Instance.QueueRequest(request, GetRequestGroup(), null, null, null, 0);
        }
    }
}
