/*
 * Evaluates arithmetic formula strings to a double by recursive descent over tokens from
 * TokenReader. ReadAddAndSub calls ReadMulAndDiv, which calls ReadValue, so * and / bind tighter
 * than + and -, and parentheses re-enter ReadAddAndSub. Every step peeks with ReadNextToken and
 * consumes with Adopt, so a method that stops on a token it cannot use leaves it cached for its
 * caller. Identifiers resolve to variables added through AddVariable, or to functions called by
 * reflection on System.Math or on this class's private Max and Min.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Globalization;

namespace Grand
{
    public class Exp
    {
        /// <summary>
        /// Keys are lower-cased unless Ignore is true, and the first value stored for a name is
        /// kept.
        /// </summary>
        private Dictionary<string, double> VariableSet;
        /// <summary>
        /// When true, variable names keep their case, so lookups are case-sensitive. When false,
        /// both AddVariable and ReadVariableOrFun lower-case them. Function names are matched
        /// ignoring case either way.
        /// </summary>
        bool Ignore = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
        public Exp()
        {
            VariableSet = new Dictionary<string, double>();
        }
        
		/// <summary>
		/// Variables arrive as name/value pairs. A trailing unpaired element is skipped, as are
		/// pairs whose name is not a string or is blank. Each value is converted through its
		/// ToString with the current culture. Failures inside the evaluation leave their message in
		/// err and return 0. Example: Eval("a*2", ref err, false, "A", 3) stores "a" = 3 and
		/// returns 6.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static double Eval(string txt, ref string err, bool ignore, params object[] variable)
        {
            if (string.IsNullOrWhiteSpace(txt)) return 0;
            Exp ctx = new Exp();
            ctx.Ignore = ignore;
            if (variable != null)
            {
                for (int i = 1; i < variable.Length; i += 2)
                {
                    if (variable[i - 1] is string)
                    {
                        string name = (variable[i - 1] as string);
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            double value = Convert.ToDouble(variable[i].ToString());
                            ctx.AddVariable(name, value);
                        }
                    }
                }
            }
            double re = 0;
            try
            {
                re = ctx.Eval(txt);
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            return re;
        }
		
		/// <summary>
		/// Same pair handling as the overload above, but evaluation errors are swallowed, so a
		/// failure and a real result of 0 look alike.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static double Eval(string txt, bool ignore = false, params object[] variable)
        {
            if (string.IsNullOrWhiteSpace(txt)) return 0;
            Exp ctx = new Exp();
            ctx.Ignore = ignore;
            if (variable != null)
            {
                for (int i = 1; i < variable.Length; i += 2)
                {
                    if (variable[i - 1] is string)
                    {
                        string name = (variable[i - 1] as string);
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            double value = Convert.ToDouble(variable[i].ToString());
                            ctx.AddVariable(name, value);
                        }
                    }
                }
            }
            double re = 0;
            try
            {
                re = ctx.Eval(txt);
            }
            catch
            {
            }
            return re;
        }

		/// <summary>
		/// After one full expression the next token must be END. For "1 2", parsing stops after 1
		/// and the peeked Number makes this throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public double Eval(string formula)
        {
            TokenReader feed = new TokenReader(formula);
            double cur = ReadAddAndSub(feed);
            Token tok = feed.ReadNextToken();
            if (tok.Code != CodeType.END) throw new Exception("Expression over");
            return cur;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void AddVariable(string name, double value)
        {
            // Names are lower-cased here and in ReadVariableOrFun under the same condition, so
            // stored keys and looked-up names match.
            if (!Ignore) name = name.ToLower();
            // A duplicate name is ignored rather than overwriting the earlier value.
            if (VariableSet.ContainsKey(name)) return;
            VariableSet.Add(name, value);
        }

		/// <summary>
		/// Reads one operand. Signs recurse, so "--3" gives 3 and "-2*3" gives -6, because the sign
		/// applies only to 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private double ReadValue(TokenReader token)
        {
            Token val = token.ReadNextToken();
            switch (val.Code)
            {
                case CodeType.OperSub: // -x
                    token.Adopt();
                    return -ReadValue(token);
                case CodeType.OperAdd: // +x
                    token.Adopt();
                    return ReadValue(token);
                case CodeType.SymBO: // (xxx)
                    token.Adopt();
                    double re = ReadAddAndSub(token);
                    val = token.ReadNextToken();
                    if (val.Code != CodeType.SymBC) throw new Exception("Symbol[)] was expected");
                    token.Adopt();
                    return re;
                case CodeType.Number:
                    token.Adopt();
                    return double.Parse(val.Value, CultureInfo.InvariantCulture);
                // The identifier is not adopted here, because ReadVariableOrFun reads the same
                // cached token again.
                case CodeType.Letter:
                    return ReadVariableOrFun(token);
            }
            throw new Exception("Value is expected");
        }

		/// <summary>
		/// Left-associative loop: "8/2*2" computes (8/2)*2 = 8. Division by zero follows IEEE
		/// doubles and yields infinity or NaN instead of throwing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private double ReadMulAndDiv(TokenReader token)
        {
            double cur = ReadValue(token);
            while (true)
            {
                Token oper = token.ReadNextToken();
                switch (oper.Code)
                {
                    case CodeType.OperMul:
                        token.Adopt();
                        cur *= ReadValue(token);
                        break;
                    case CodeType.OperDiv:
                        token.Adopt();
                        cur /= ReadValue(token);
                        break;
                    default:
                        // Any other token stays unconsumed for ReadAddAndSub or the caller.
                        return cur;
                }
            }
        }

		/// <summary>
		/// Lowest-precedence level, also left-associative: "10-2-3" gives 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private double ReadAddAndSub(TokenReader token)
        {
            double cur = ReadMulAndDiv(token);
            while (true)
            {
                Token oper = token.ReadNextToken();
                switch (oper.Code)
                {
                    case CodeType.OperSub:
                        token.Adopt();
                        cur -= ReadMulAndDiv(token);
                        break;
                    case CodeType.OperAdd:
                        token.Adopt();
                        cur += ReadMulAndDiv(token);
                        break;
                    default:
                        return cur;
                }
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private double ReadVariableOrFun(TokenReader token)
        {
            Token val = token.ReadNextToken();
            token.Adopt();
            // Peeks past the identifier. If no '(' follows, the peeked token stays cached for the
            // caller.
            Token leftblock = token.ReadNextToken();
            double castVal;
            if (leftblock.Code != CodeType.SymBO)
            {
                string name = (Ignore ? val.Value : val.Value.ToLower());
                if (!VariableSet.TryGetValue(name, out castVal)) throw new Exception("Variable is not declared");
                return castVal;
            }
            token.Adopt();
            List<object> objs = new List<object>();
            Token next = token.ReadNextToken();
            if (next.Code != CodeType.SymBC)
            {
                // Each argument is a full expression. Arguments are separated by SymSEP, which
                // comes from ',' or ';', and the loop ends at ')'.
                while (true)
                {
                    objs.Add(ReadAddAndSub(token));
                    next = token.ReadNextToken();
                    if (next.Code == CodeType.SymBC) break;
                    else if (next.Code != CodeType.SymSEP) throw new Exception("Symbol[,] was expected");
                    token.Adopt();
                }
            }
            // return on ')'
            token.Adopt();
            return CallFun(val.Value, objs);
        }

		/// <summary>
		/// Every argument is a double, so the lookup asks for an overload taking that many doubles.
		/// Example: "pow(2,3)" finds Math.Pow(double, double) and returns 8.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private double CallFun(string name, List<object> values)
        {
            Type[] types = null;
            if (values.Count > 0)
            {
                types = new Type[values.Count];
                for (int i = 0; i < values.Count; i++) types[i] = typeof(double);
            }
            MethodInfo method = typeof(Math).GetMethod(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.IgnoreCase, null, types, null);
            if (method == null)
            {
                // Falls back to this class's non-public methods, which add the three-argument Max
                // and Min.
                method = typeof(Exp).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.IgnoreCase, null, types, null);
                if (method == null) throw new Exception("Function not exist");
            }
            object re = method.Invoke(null, values.ToArray());
            if (re == null) throw new Exception("Function return null");
            return Convert.ToDouble(re);
        }

		/// <summary>
		/// Ties return the later argument. Example: Max(1, 5, 3) picks 5, then keeps 5 over 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private static double Max(double val1, double val2, double val3)
        {
            double re = val1 > val2 ? val1 : val2;
            return re > val3 ? re : val3;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private static double Min(double val1, double val2, double val3)
        {
            double re = val1 < val2 ? val1 : val2;
            return re < val3 ? re : val3;
        }
    }
}
