/*
 * Exception carrying a reason string, read through Reason rather than Message.
 */
using System;

namespace SELVARIA
{
	class ParserException : Exception
	{
		private readonly string _reason;

		public ParserException(string reason)
		{
			_reason = reason;
		}

		public string Reason { get { return _reason; } }
	}
}
