/*
 * Builds JsonOperation requests through one shared manager instance: the static Create overloads
 * forward to Instance.Connect, which checks the URL, wraps the failure callback and passes
 * everything to the JsonOperation constructor. The returned operation has not been sent yet. The
 * caller must call its Start, which runs the polling coroutine on this manager.
 */
using System;
using UnityEngine;
using ObveZa.Basic;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	public class JsonManager : DontDestroySingleton<JsonManager>
	{
		public static JsonOperation Create(
			string url,
			Action<JsonOperation> success,
			Action<JsonOperation> failure,
			Action<JsonOperation> @finally,
			params string[] parameter)
		{
			// When no instance exists, this returns null, so callers of this overload must check
			// the result before calling Start.
			if(Instance == null)
			{
				Debug.Log("JsonManagerが見つかりませんでした。");
				return null;
			}

			return Instance.Connect(url, success, failure, @finally, parameter);
		}

		/// <summary>
		/// The same request with the fields given as key, value, key, value...; values are sent as
		/// their invariant text, so 78 is sent as "78".
		/// </summary>
		public static JsonOperation Create(
			string url,
			Action<JsonOperation> success,
			Action<JsonOperation> failure,
			Action<JsonOperation> @finally = null,
			params object[] data)
		{
			string[] parameter = null;
			if(data != null)
			{
				parameter = new string[data.Length];
				for(int i = 0; i < data.Length; ++i)
				{
					// Null entries stay null rather than becoming text. The invariant culture
					// keeps 2.5 as "2.5" even where the local decimal mark is a comma.
					parameter[i] = data[i] == null ? null : Convert.ToString(data[i], System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			return Create(url, success, failure, @finally, parameter);
		}

		public static JsonOperation Create(
			string url,
			Action<JsonOperation> success,
			params string[] parameter)
		{
			return Instance.Connect(url, success, null, null, parameter);
		}

		public static JsonOperation Create(
			string url, params string[] parameter)
		{
			return Instance.Connect(url, null, null, null, parameter);
		}

		public JsonOperation Connect(
			string url,
			Action<JsonOperation> success,
			Action<JsonOperation> failure,
			Action<JsonOperation> @finally,
			params string[] parameter)
		{
			if(string.IsNullOrEmpty(url))
			{
				Debug.Log("urlが設定されていません。");
				return null;
			}

			// This wrapper is never null, so the constructor always gives the operation a failure
			// list, even when the caller passed no failure callback.
			Action<JsonOperation> safeFailure = (jo) =>
			{
				try
				{
					if(failure != null){ failure(jo); }
				}
				finally
				{

				}
			};

			return new JsonOperation(
				this, url, success, safeFailure, @finally, parameter);
		}

		public JsonOperation Connect(
			string url,
			Action<JsonOperation> success,
			params string[] parameter)
		{
			return Connect(url, success, null, null, parameter);
		}

		public JsonOperation Connect(
			string url, params string[] parameter)
		{
			return Connect(url, null, null, null, parameter);
		}
	}
}
