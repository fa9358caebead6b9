/*
 * Sends one HTTP request and reports its outcome through callback lists. The constructor stores
 * the URL and handlers and turns the parameters into the post dictionary and a WWWForm, and fields
 * or handlers can still change before Start. Start creates the WWW request, posting the form if
 * there is one, and runs ConnectThread on the manager. ConnectThread polls once per frame until
 * the request is done or TimeLimit passes, runs the success or failure list, then always runs the
 * finally list. GetJson parses the text with LitJson and caches it by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.Basic;
using LitJson;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	public class JsonOperation
	{
		public enum Status
		{
			Pending,		// 接続待機
			Error,			// エラー
			WWWError,		// アドレス名不明 など
			Maintenance,	// メンテナンス
			ServerError,	// サーバエラー
			DeficitJson,	// Jsonの欠損
			TimeOut,		// タイムアウト
		}

		public enum Mode
		{
			None,
			Connect,		// 接続中
			Success,		// 成功
			Failure,		// 失敗
		}

		/// <summary>
		/// Seconds of wall-clock time measured with DateTime.Now from the coroutine's start, not
		/// scaled game time.
		/// </summary>
		public const float TimeLimit = 30.0F;

		public UnityEngine.WWW www;
		public WWWForm form;

		public string url;
		public Dictionary<string, string> post;

		public Mode mode;

		public object json;	// このクラスを継承先で利用するのはやめてください

		public List<Action<JsonOperation>> success;
		public List<Action<JsonOperation>> failure;
		public List<Action<JsonOperation>> @finally;

		/// <summary>
		/// Checked when the response arrives. Returning true sends a response with an error or a
		/// JSON body straight to failure and leaves status unchanged. On timeout it is called, but
		/// its result is ignored.
		/// </summary>
		public Func<JsonOperation, bool> addJudge;

		public bool isComplete;

		public bool isRegister;
		public object send;

		public Status status;

		private JsonManager manager;
		/// <summary>
		/// The type the cached json was parsed as. GetJson reuses json only when this matches the
		/// requested type.
		/// </summary>
		private Type jsonType;

		public JsonOperation(
			JsonManager manager,
			string url,
			Action<JsonOperation> success,
			Action<JsonOperation> failure,
			Action<JsonOperation> @finally,
			params string[] parameter)
		{
			// On a null manager or URL, every field keeps its default, and Start later stops at
			// its manager check.
			if(manager == null)
			{
				Debug.Log("JsonManagerの参照がありません。");
				return;
			}

			if(string.IsNullOrEmpty(url))
			{
				Debug.Log("urlが設定されていません。");
				return;
			}

			this.manager = manager;
			this.url = url;

			if(success != null)
			{
				this.success = new List<Action<JsonOperation>>();
				this.success.Add(success);
			}

			if(failure != null)
			{
				this.failure = new List<Action<JsonOperation>>();
				this.failure.Add(failure);
			}

			if(@finally != null)
			{
				this.@finally = new List<Action<JsonOperation>>();
				this.@finally.Add(@finally);
			}

			// With no parameters, form stays null, so Start issues a request without a form.
			if(!Collection.IsNullOrEmpty(parameter))
			{
				DictionaryToWWWForm(ref this.form, ref this.post, parameter);
			}
			else
			{
				this.form = null;
			}
		}

		public void Start()
		{
			if(manager == null)
			{
				Debug.Log("JsonManagerの参照がありません。");
				return;
			}

			if(form == null)
			{
				this.www = new UnityEngine.WWW(url);
			}
			else
			{
				this.www = new UnityEngine.WWW(url, form);
			}

			// Clearing json also voids the GetJson cache, so a restarted operation never returns
			// the previous response's data.
			this.json = null;
			this.status = Status.Pending;
			this.mode = Mode.Connect;

			manager.StartCoroutine(ConnectThread());
		}

		private List<Action<JsonOperation>> AddAction(
			List<Action<JsonOperation>> list,
			params Action<JsonOperation>[] collection
		)
		{
			if(Collection.IsNullOrEmpty(collection))
			{
				return list;
			}

			// An existing but empty list is replaced by a new one. A null list with nothing to add
			// stays null.
			if(Collection.IsNullOrEmpty(list))
			{
				list = new List<Action<JsonOperation>>();
			}

			for(int i = 0; i < collection.Length; ++i)
			{
				if(collection[i] == null) { continue; }

				list.Add(collection[i]);
			}

			return list;
		}

		public void AddSuccess(params Action<JsonOperation>[] success)
		{
			this.success = AddAction(
				this.success,
				success
			);
		}

		public void AddFailure(params Action<JsonOperation>[] failure)
		{
			this.failure = AddAction(
				this.failure,
				failure
			);
		}

		public void AddFinally(params Action<JsonOperation>[] @finally)
		{
			this.@finally = AddAction(
				this.@finally,
				@finally
			);
		}

		public void AddWWWForm(params string[] parameter)
		{
			if(Collection.IsNullOrEmpty(parameter)){ return; }

			DictionaryToWWWForm(ref this.form, ref this.post, parameter);
		}

		public void RemoveAtWWWForm(params string[] parameter)
		{
			if(Collection.IsNullOrEmpty(parameter)){ return; }
			if(post == null){ return; }

			for(int i = 0; i < parameter.Length; ++i)
			{
				if(string.IsNullOrEmpty(parameter[i])){ continue; }
				// A key mapped to null is not removed.
				if(!post.ContainsKey(parameter[i]) || post[parameter[i]] == null){ continue; }

				post.Remove(parameter[i]);
			}

			// With every field removed, the form is dropped so Start sends none. Otherwise it is
			// rebuilt from the remaining entries.
			this.form = post.Count == 0 ? null : new WWWForm();

			foreach(string key in post.Keys)
			{
				this.form.AddField(key, post[key] ?? string.Empty);
			}
		}

		private void DictionaryToWWWForm(ref WWWForm form, ref Dictionary<string,string> post, params string[] paramater)
		{
			if(Collection.IsNullOrEmpty(paramater))
			{
				Debug.Log("formが設定されていません。");
				return;
			}

			// post is updated in place through ref, so fields from earlier calls remain and the
			// new form carries all of them. A null value becomes an empty field.
			post = Collection.CollectionToDictionary(ref post, paramater);

			form = new WWWForm();

			foreach(string key in post.Keys)
			{
				if(post[key] == null)
				{
					form.AddField(key, string.Empty);
				}
				else
				{
					form.AddField(key, post[key]);
				}
			}
		}

		public bool IsJson()
		{
			if(www == null) { return false; }
			if(string.IsNullOrEmpty(www.text)) { return false; }
			// Only the outer braces are compared, so a body that merely starts with { and ends
			// with } counts as JSON and may still fail to parse in GetJson.
			if(ObveZa.Basic.String.SubstringLeft(www.text, 1) != "{") { return false; }
			if(ObveZa.Basic.String.SubstringRight(www.text, 1) != "}") { return false; }
			return true;
		}

		public T GetJson<T>()
		{
			if(www == null) { return default(T); }
			if(!www.isDone) { return default(T); }
			if(!string.IsNullOrEmpty(www.error)) { return default(T); }
			if(string.IsNullOrEmpty(www.text)) { return default(T); }
			if(!IsJson()) { return default(T); }

			// A request for a different T reparses the text and replaces the cache.
			if(json != null && (jsonType == typeof(T)))
			{
				return (T)json;
			}

			Debug.Log(www.text);
			try
			{
				json = JsonMapper.ToObject<T>(www.text);
				jsonType = typeof(T);
			}
			catch
			{
				// On a parse error, json keeps its earlier value. For example, after GetJson<A>
				// succeeds, a failing GetJson<B> leaves an A in json, the check below fails and
				// default(B) is returned.
				Debug.Log("FormatException: Input string was not in the correct format");
			}

			if(json is T)
			{
				return (T)json;
			}
			else
			{
				Debug.Log("JSONキャスト失敗 : " + typeof(T).Name );
			}

			return default(T);
		}

		public void DebugLog()
		{
			if(www == null) { Debug.Log("wwwの参照がありません。"); return; }
			Debug.Log(www.url);

			if(string.IsNullOrEmpty(www.error)){ Debug.Log(www.text); }
			else{ Debug.Log(www.error); }

			if(post == null) { return; }

			foreach(string key in post.Keys)
			{
				Debug.Log(ObveZa.Basic.String.Append(key, " : ", post[key]));
			}
		}

		public IEnumerator ConnectThread()
		{
			var startTime = DateTime.Now;

			try
			{
				this.isComplete = false;

				// If www is null, the loop is skipped and only the finally handlers run.
				while(www != null)
				{
					if(www.isDone)
					{
						DebugLog();

						if(addJudge != null && addJudge(this))
						{
							if(!string.IsNullOrEmpty(www.error) || IsJson())
							{
								mode = Mode.Failure;
								ActionListExecute(failure);
								break;
							}
						}

						if(!string.IsNullOrEmpty(www.error))
						{
							this.status = Status.WWWError;
							mode = Mode.Failure;
							ActionListExecute(failure);
							break;
						}

						// On success and on the non-JSON failure below, status stays Pending. Only
						// the error and timeout branches set it.
						if(IsJson())
						{
							mode = Mode.Success;
							ActionListExecute(success);
							break;
						}
						else
						{
							mode = Mode.Failure;
							Debug.Log("Jsonのデシリアライズに失敗しました・");
							ActionListExecute(failure);
							break;
						}
					}

					// The timeout is checked after isDone, so a response that finishes in the same
					// frame is still handled.
					if(TimeLimit <= ((DateTime.Now - startTime).TotalSeconds))
					{
						if(addJudge != null)
						{
							addJudge(this);
						}

						this.status = Status.TimeOut;
						mode = Mode.Failure;
						ActionListExecute(failure);
						Debug.Log("タイムアウトしました。");
						break;
					}

					yield return null;
				}
			}
			finally
			{
				// Runs after whichever branch breaks, and also when a success or failure handler
				// throws, so isComplete is set and the finally handlers run.
				this.isComplete = true;
				ActionListExecute(@finally);
			}
		}

		private void ActionListExecute(List<Action<JsonOperation>> action)
		{
			if(Collection.IsNullOrEmpty(action)) { return; }

			// Count is re-read on each pass, so a handler added to this list while it runs is also
			// called.
			for(int i = 0; i < action.Count; ++i)
			{
				if(action[i] == null) { continue; }

				action[i](this);
			}
		}
	}
}
