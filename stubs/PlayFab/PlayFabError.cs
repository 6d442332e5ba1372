// Stand-in for the PlayFab SDK's error reply: the failed call's endpoint, error code and message.
using System;

namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Unknown,
		ConnectionError,
		InvalidParams,
		NotAuthenticated,
		AccountNotFound,
		AccountBanned,
		NameNotAvailable
	}

	public class PlayFabError
	{
		public string ApiEndpoint;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public object CustomData;

		public string GenerateErrorReport()
		{
			return ApiEndpoint + ": " + Error + ": " + ErrorMessage;
		}
	}

	// Thrown inside the stand-in server; the call turns it into an error reply.
	internal sealed class PlayFabServerException : Exception
	{
		public readonly PlayFabErrorCode Code;

		public PlayFabServerException(PlayFabErrorCode code, string message) : base(message)
		{
			Code = code;
		}
	}
}
