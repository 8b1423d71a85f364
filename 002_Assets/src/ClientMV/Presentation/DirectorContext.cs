/*
 * Declares an exception that carries only a message, passed to Exception.
 */
using System;

namespace ClientMV.Presentation
{
	public class DirectorAssetsNullException : Exception
	{
		public DirectorAssetsNullException(string msg) : base(msg) { }
	}
}
