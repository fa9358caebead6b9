/*
 * Builds a JSON operation for the tweet URL, passing the device id as generate_id and the type as
 * text, then starts it.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

namespace Cross {

    public static class TwitterService {

        public static JsonOperation Tweet(string deviceId, int type, System.Action<JsonOperation> success, System.Action<JsonOperation> failure = null, System.Action<JsonOperation> @finally = null) {
            JsonOperation ope = JsonManager.Create(Url.Tweet, success, failure, @finally,
                                                        "generate_id", deviceId, "type", type.ToString());
            // Started before returning, so the caller gets an operation already in flight.
            ope.Start();
            return ope;
        }
    }
}
