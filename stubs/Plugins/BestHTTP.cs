// Stand-in for the BestHTTP asset: HTTPRequest sends through System.Net.Http.HttpClient and calls
// back on the host-loop thread inside a frame, from a hidden HTTPUpdateDelegator behaviour.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest
	{
		static readonly HttpClient client = new HttpClient();
		List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; set; }
		public OnRequestFinishedDelegate Callback { get; set; }
		public byte[] RawData { get; set; }
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }
		public HTTPResponse Response { get; private set; }

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			Callback = callback;
		}

		public void AddHeader(string name, string value)
		{
			_headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			var delegator = HTTPUpdateDelegator.Get();
			Task.Run(async () =>
			{
				HTTPResponse response = null;
				Exception exception = null;
				try
				{
					var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
					if (RawData != null)
						message.Content = new ByteArrayContent(RawData);
					foreach (var header in _headers)
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					using (var answer = await client.SendAsync(message))
						response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, await answer.Content.ReadAsByteArrayAsync());
				}
				catch (Exception e)
				{
					exception = e;
				}
				delegator.finished.Enqueue(() =>
				{
					Response = response;
					Exception = exception;
					// State becomes only Finished or Error here. A HttpClient timeout or failure
					// ends as Error with Exception set, and this stub never uses Queued, Aborted,
					// ConnectionTimedOut or TimedOut, which BestHTTP reports for those cases.
					State = exception == null ? HTTPRequestStates.Finished : HTTPRequestStates.Error;
					if (Callback != null)
						Callback(this, response);
				});
			});
			return this;
		}
	}

	public class HTTPResponse
	{
		public int StatusCode { get; private set; }
		public string Message { get; private set; }
		public byte[] Data { get; private set; }
		public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
		public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }

		internal HTTPResponse(int statusCode, string message, byte[] data)
		{
			StatusCode = statusCode;
			Message = message;
			Data = data;
		}
	}

	class HTTPUpdateDelegator : MonoBehaviour
	{
		static HTTPUpdateDelegator _instance;
		internal ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();

		internal static HTTPUpdateDelegator Get()
		{
			if (_instance == null)
			{
				var go = new GameObject("HTTP Update Delegator");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<HTTPUpdateDelegator>();
			}
			return _instance;
		}

		void Update()
		{
			Action done;
			while (finished.TryDequeue(out done))
				done();
		}
	}
}
