/*
 * Sends one HTTP POST with URL-encoded form fields to a set address and returns the response body
 * as text. A caller sets PostUri (the constructor does so), optionally Proxy and Language, and
 * then calls DoPost with a PostParamCollection. Each call builds a fresh WebRequest, so the
 * settings can change between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Solterix.Common.Http
{
    internal class HttpPost
    {
        private WebProxy _proxy;
        private string _postUri;
        private string _language;

        public HttpPost(string postUri)
        {
            this.PostUri = postUri;
        }

        public WebProxy Proxy
        {
            get { return _proxy; }
            set { _proxy = value; }
        }

        public string PostUri
        {
            get { return _postUri; }
            set { _postUri = value; }
        }

        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }

        public event EventHandler PostComplete;

        public string DoPost(PostParamCollection postParamCollection)
        {
            try
            {
                //Initialize and configure the WebRequest
                WebRequest wrqPostRequest = WebRequest.Create(new Uri(PostUri));

                // Language is sent as the Accept-Language header on every request.
                wrqPostRequest.Headers.Add(HttpRequestHeader.AcceptLanguage, Language);

                // With no proxy set here, the request keeps WebRequest's default proxy handling.
                if (Proxy != null)
                {
                    wrqPostRequest.Proxy = Proxy;
                }

                wrqPostRequest.Method = "POST";
                wrqPostRequest.ContentType = "application/x-www-form-urlencoded";


                //Write the intial request data
                string postData = "";
                // Each name and value is URL-encoded and followed by '&'. For example, ("a", "x
                // y") and ("b", "1") give "a=x+y&b=1&". An empty collection sends an empty body.
                foreach (var item in postParamCollection)
                {
                    postData = postData + WebUtility.UrlEncode(item.Paramter) + "=" + WebUtility.UrlEncode(item.Value) + "&";
                }

                Byte[] databuffer;
                // ContentLength below is the UTF-8 byte count, not the character count, so
                // non-ASCII values still get the right length.
                databuffer = System.Text.Encoding.UTF8.GetBytes(postData);

                //Close off the request buffer
                wrqPostRequest.ContentLength = databuffer.Length;
                // The request stream has to be closed before GetResponse is called, and the using
                // block does that.
                using (Stream str = wrqPostRequest.GetRequestStream())
                {
                    str.Write(databuffer, 0, databuffer.Length);
                }

                //Obtain the response; the response and the reader are closed off, also on an error
                using (WebResponse wrsResponse = wrqPostRequest.GetResponse())
                using (var spr = new StreamReader(wrsResponse.GetResponseStream()))
                {
                    //Return the response
                    return spr.ReadToEnd();
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
