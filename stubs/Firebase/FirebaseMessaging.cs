// Stand-in for the Firebase Cloud Messaging plug-in (Firebase.Messaging): the static events the game
// subscribes, and host-side entries that raise them in place of the push service. Subscribers are
// dropped when the engine is reset.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}

		public FirebaseMessage Message { get; private set; }
	}

	public sealed class FirebaseNotification
	{
		public string Title { get; set; }
		public string Body { get; set; }
	}

	public sealed class FirebaseMessage
	{
		public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
		public FirebaseNotification Notification { get; set; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		static FirebaseMessaging()
		{
			UnityEngine.Engine.Resetting += () =>
			{
				TokenReceived = null;
				MessageReceived = null;
			};
		}

		// Host-side entry (stand-in only): the push service hands the device a token.
		public static void HostRaiseToken(string token)
		{
			TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token));
		}

		// Host-side entry (stand-in only): a push message arrives with these data pairs.
		public static void HostRaiseMessage(IDictionary<string, string> data, FirebaseNotification notification = null)
		{
			MessageReceived?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage { Data = data, Notification = notification }));
		}
	}
}
