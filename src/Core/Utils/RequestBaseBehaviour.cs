using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// A behaviour that makes requests; images are loaded through WWW in a coroutine of their own.
    /// </summary>
    public class RequestBaseBehaviour : BaseBehaviour
    {
        /// <summary>
        /// A request made again with the same tag replaces the earlier one; a cancelled or replaced
        /// request does not call back.
        /// </summary>
        protected void ImageRequest(string url, Action<WebImage.ServerImage> onSuccess, Action<string> onError, object options, string requestTag, int cacheTimeOut)
        {
            StartCoroutine(LoadImage(url, onSuccess, onError, WebImage.StartRequest(requestTag)));
        }

        private IEnumerator LoadImage(string url, Action<WebImage.ServerImage> onSuccess, Action<string> onError, WebImage.RequestHandle handle)
        {
            WWW www = new WWW(url);
            yield return www;

            if (!WebImage.EndRequest(handle))
            {
                yield break;
            }

            if (www.bytes.Length > 0)
            {
                WebImage.ServerImage image = new WebImage.ServerImage();
                image.texture = www.texture;
                onSuccess(image);
            }
            else
            {
                onError("No image at " + url);
            }
        }
    }
}
