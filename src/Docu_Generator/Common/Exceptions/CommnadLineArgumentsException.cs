using System;

namespace Docu_Generator.Common.Exceptions {
	/// <seealso cref="System.Exception" />
	public class CommnadLineArgumentsException : Exception {
		/// <summary>
		/// Initializes a new instance of the <see cref="CommnadLineArgumentsException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public CommnadLineArgumentsException(string message) : base(message) {
		}
	}
}
