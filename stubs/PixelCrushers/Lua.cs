// Stand-in for the Pixel Crushers Dialogue System (PixelCrushers.DialogueSystem): a tiny Lua environment.
// Variables (DialogueLua) are kept in a dictionary; registered functions are kept and Lua.Run calls them from
// a simple call statement `Name(arg, ...)` whose arguments are numbers, quoted strings, true, false or nil.
// No other Lua. Static state is cleared on Engine.OnReset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public static class Lua
	{
		/// <summary>The value a Lua call or variable gives.</summary>
		public struct Result
		{
			public object value;
			public Result(object value) { this.value = value; }
			public bool isNil => value == null;
			public string asString => value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private struct Registered
		{
			public object target;
			public MethodInfo method;
		}

		private static readonly Dictionary<string, Registered> functions = new Dictionary<string, Registered>();
		internal static readonly Dictionary<string, object> variables = new Dictionary<string, object>();

		static Lua()
		{
			UnityEngine.StandIn.Engine.OnReset += () =>
			{
				functions.Clear();
				variables.Clear();
			};
		}

		public static void RegisterFunction(string functionName, object target, MethodInfo method)
		{
			if (string.IsNullOrEmpty(functionName) || method == null) return;
			functions[functionName] = new Registered { target = target, method = method };
		}

		public static void UnregisterFunction(string functionName)
		{
			if (functionName != null) functions.Remove(functionName);
		}

		/// <summary>Runs a call statement such as <c>SpawnVideoTapeSet("Park")</c> (an optional
		/// leading "return" is allowed) and gives the function's result.</summary>
		public static Result Run(string luaCode, bool debug = false, bool allowExceptions = false)
		{
			try
			{
				string code = (luaCode ?? string.Empty).Trim().TrimEnd(';').Trim();
				if (code.StartsWith("return ")) code = code.Substring(7).Trim();
				int open = code.IndexOf('(');
				if (open <= 0 || !code.EndsWith(")")) throw new FormatException("only calls 'Name(args)' are supported: " + luaCode);
				string name = code.Substring(0, open).Trim();
				var args = ParseArgs(code.Substring(open + 1, code.Length - open - 2));
				return Invoke(name, args.ToArray());
			}
			catch (Exception e)
			{
				if (allowExceptions) throw;
				Debug.LogError("Lua: " + e.Message);
				return new Result(null);
			}
		}

		/// <summary>Calls a registered function, converting the arguments to its parameter types.</summary>
		public static Result Invoke(string functionName, params object[] args)
		{
			if (!functions.TryGetValue(functionName, out var f)) throw new MissingMethodException("Lua function '" + functionName + "' is not registered");
			var pars = f.method.GetParameters();
			var callArgs = new object[pars.Length];
			for (int i = 0; i < pars.Length; i++)
			{
				object a = args != null && i < args.Length ? args[i] : (pars[i].HasDefaultValue ? pars[i].DefaultValue : null);
				callArgs[i] = Coerce(a, pars[i].ParameterType);
			}
			object target = f.method.IsStatic ? null : f.target;
			return new Result(f.method.Invoke(target, callArgs));
		}

		private static object Coerce(object a, Type t)
		{
			if (a == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(a)) return a;
			if (t == typeof(string)) return Convert.ToString(a, CultureInfo.InvariantCulture);
			return Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
		}

		private static List<object> ParseArgs(string s)
		{
			var list = new List<object>();
			int i = 0;
			while (true)
			{
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				if (i >= s.Length) break;
				if (s[i] == '"' || s[i] == '\'')
				{
					char q = s[i++];
					var sb = new System.Text.StringBuilder();
					while (i < s.Length && s[i] != q)
					{
						if (s[i] == '\\' && i + 1 < s.Length) i++;
						sb.Append(s[i++]);
					}
					if (i >= s.Length) throw new FormatException("unterminated string");
					i++;
					list.Add(sb.ToString());
				}
				else
				{
					int start = i;
					while (i < s.Length && s[i] != ',') i++;
					string tok = s.Substring(start, i - start).Trim();
					if (tok == "true") list.Add(true);
					else if (tok == "false") list.Add(false);
					else if (tok == "nil") list.Add(null);
					else if (double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) list.Add(d);
					else throw new FormatException("can't read argument '" + tok + "'");
				}
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				if (i < s.Length)
				{
					if (s[i] != ',') throw new FormatException("expected ',' in arguments");
					i++;
				}
			}
			return list;
		}
	}

	/// <summary>The Dialogue System's variable table.</summary>
	public static class DialogueLua
	{
		public static void SetVariable(string variable, object value)
		{
			if (variable != null) Lua.variables[variable] = value;
		}

		public static Lua.Result GetVariable(string variable)
		{
			object v = null;
			if (variable != null) Lua.variables.TryGetValue(variable, out v);
			return new Lua.Result(v);
		}
	}

	/// <summary>Gets the method a lambda calls, for registering it with Lua.</summary>
	public static class SymbolExtensions
	{
		public static MethodInfo GetMethodInfo(Expression<Action> expression)
		{
			var call = expression.Body as MethodCallExpression;
			if (call == null) throw new ArgumentException("the expression must be a method call", nameof(expression));
			return call.Method;
		}
	}
}
