// Replacement for the maker's CF framework: CF.Json.JsonController<T>, one request to the game's server.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace CF.Json
{
    // Made, it sends at once: a POST of the fields given as key, value, key, value... (a GET when
    // there are none) through the engine's WWW. On the frame loop, when the reply is in, success gets
    // the reply read as T; failure runs when the server cannot be reached, answers an error or sends
    // no T.
    public class JsonController<T> where T : JsonBase
    {
        readonly WWW www;
        readonly Action<T> success;
        readonly Action failure;

        public JsonController(string url, Action<T> success, Action failure, params object[] parameter)
        {
            this.success = success;
            this.failure = failure;
            if (parameter == null || parameter.Length == 0)
            {
                www = new WWW(url);
            }
            else
            {
                WWWForm form = new WWWForm();
                for (int i = 0; i + 1 < parameter.Length; i += 2)
                    form.AddField(Text(parameter[i]), Text(parameter[i + 1]));
                www = new WWW(url, form);
            }
            Runner.Run(Connect());
        }

        static string Text(object value) { return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture); }

        IEnumerator Connect()
        {
            while (!www.isDone) yield return null;
            T json = string.IsNullOrEmpty(www.error) ? JsonText.Parse<T>(www.text) : null;
            if (json == null)
            {
                Debug.Log("JsonController failed: " + www.url + " " + www.error);
                if (failure != null) failure();
            }
            else if (success != null)
            {
                success(json);
            }
        }
    }
}
