/*
 * Declares JSON container kinds (array or object) and text output modes (compact or indented).
 */
using System;

namespace SimpleJSON
{
	public enum JSONContainerType { Array, Object }
	public enum JSONTextMode { Compact, Indent }
}
