/*
 * Splits a formula string into tokens on demand for the Exp parser. ReadNextToken works as a peek:
 * the token stays cached in m_fast and is returned again until Adopt clears it. Extract scans
 * numbers, with at most one decimal point, and identifiers. A number directly followed by a letter
 * queues an implicit multiplication, so "2x" reads as 2 * x. Parenthesis depth is tracked while
 * scanning, so an unmatched ')' or an unclosed '(' throws.
 */
using System;
using System.Runtime.CompilerServices;

namespace Grand
{
    struct Token
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public Token(CodeType ty, string txt) {Code = ty; Value = txt; }
        public CodeType Code;
        /// <summary>
        /// Holds the scanned text for Number and Letter tokens, and null for operators.
        /// </summary>
        public string Value;
    }

    class TokenReader
    {
        /// <summary>
        /// The CodeType of each operator stands at the same index in DefaultCode.
        /// </summary>
        private static string[] DefaultOprt = { "(", ")", "+", "-", "*", "/", ",", ";", "^" };
        /// <summary>
        /// ';' maps to SymSEP like ',', so either one separates function arguments.
        /// </summary>
        private static CodeType[] DefaultCode = { CodeType.SymBO, CodeType.SymBC, CodeType.OperAdd, CodeType.OperSub, CodeType.OperMul, CodeType.OperDiv, CodeType.SymSEP, CodeType.SymSEP, CodeType.OperPow };

		[MethodImpl(MethodImplOptions.NoInlining)]
        public TokenReader(string txt)
        {
            m_strFormula = txt;
            m_iPos = 0;
            m_num = false;
            m_fast.Code = CodeType.NO;
            m_fast.Value = null;
        }

        private int m_iPos;
        private string m_strFormula;
        /// <summary>
        /// One-token lookahead. Code NO means empty.
        /// </summary>
        private Token m_fast;
        /// <summary>
        /// Depth of open parentheses. Each one is counted once, because a cached token is returned
        /// before any rescanning.
        /// </summary>
        private int m_brack = 0;
        /// <summary>
        /// Set by Extract when a number ends at a letter, making the next read yield OperMul.
        /// </summary>
        private bool m_num = false;
        /// <summary>
        /// Characters left from m_iPos, and 0 once the position reaches the end.
        /// </summary>
        private int Length { 
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return (m_strFormula.Length > m_iPos) ? (m_strFormula.Length - m_iPos) : 0; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool StartsWith(string txt)
        {
            if (Length < txt.Length) return false;
            int j = m_iPos;
            for (int i = 0; i < txt.Length; i++, j++) if (txt[i] != m_strFormula[j]) return false;
            return true;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNumber(char ch)
        {
            return ('0' <= ch && ch <= '9');
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsLetter(char ch)
        {
            return ('a' <= ch && ch <= 'z' || 'A' <= ch && ch <= 'Z' || ch == '_');
        }

		/// <summary>
		/// Consumes the cached token. Without this call, ReadNextToken keeps returning the same
		/// token.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Adopt()
        {
            m_fast.Code = CodeType.NO;
            m_fast.Value = null;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public Token ReadNextToken()
        {
            if (m_fast.Code != CodeType.NO) return m_fast;
            m_fast.Code = CodeType.NO;
            m_fast.Value = null;
            // Emits the queued implicit '*' without advancing, so the letter after the number is
            // scanned next.
            if (m_num)
            {
                m_fast.Code = CodeType.OperMul;
                m_num = false;
                return m_fast;
            }
            while (m_iPos < m_strFormula.Length && m_strFormula[m_iPos] <= ' ') m_iPos++;
            if (m_iPos >= m_strFormula.Length)
            {
                m_fast.Code = CodeType.END;
                // Reaching the end with '(' still open throws.
                if (m_brack > 0) throw new Exception("Brick not matched");
                return m_fast;
            }
            if (m_strFormula[m_iPos] == ',')
            {
                m_iPos++;
                m_fast.Code = CodeType.SymSEP;
                return m_fast;
            }
            if (Extract(ref m_fast)) return m_fast;
            for (int i = 0; i < DefaultOprt.Length; i++)
            {
                if (StartsWith(DefaultOprt[i]))
                {
                    m_iPos += DefaultOprt[i].Length;
                    m_fast.Code = DefaultCode[i];
                    if (m_fast.Code == CodeType.SymBO) ++m_brack;
                    else if (m_fast.Code == CodeType.SymBC)
                    {
                        if (m_brack == 0) throw new Exception("Brick not matched");
                        --m_brack;
                    }
                    return m_fast;
                }
            }
            // The reported position is 1-based.
            throw new Exception(string.Format("Unkonw symbol[{0}]-{1}", m_iPos + 1, m_strFormula[m_iPos]));
        }

		/// <summary>
		/// si tracks the last character: 1 for a digit, 2 for a letter, 3 for a just-read '.', and
		/// 0 for a single starting letter. Example: "12.5" goes 1, 3, 1 and yields Number "12.5".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool Extract(ref Token a_Tok)
        {
            char ch = m_strFormula[m_iPos];
            CodeType ct = IsNumber(ch) ? CodeType.Number : IsLetter(ch) ? CodeType.Letter : CodeType.NO;
            if (ct == CodeType.NO) return false;
            bool hasPoint = false;
            int si = IsNumber(ch) ? 1 : 0;
            int i = m_iPos + 1;
            for (; i < m_strFormula.Length; i++)
            {
                ch = m_strFormula[i];
                if (IsLetter(ch))
                {
                    // A letter right after '.', as in "3.x", is rejected.
                    if (si == 3) throw new Exception(string.Format("Unkonw symbol[{0}]-{1}", i, m_strFormula[i - 1]));
                    if (ct == CodeType.Number)
                    {
                        // Ends the number at the letter and queues an implicit multiplication.
                        m_num = true;
                        break;
                    }
                    si = 2;
                    continue;
                }
                if (IsNumber(ch))
                {
                    si = 1;
                    continue;
                }
                if (ch == '.')
                {
                    // A '.' is accepted only once, only in a number, and only after a digit.
                    if (hasPoint || si != 1 || ct != CodeType.Number) throw new Exception(string.Format("Unkonw symbol[{0}]-{1}", i + 1, ch));
                    si = 3;
                    hasPoint = true;
                    continue;
                }
                break;
            }
            // A number ending in '.', such as "3.", is rejected.
            if (si == 3) throw new Exception(string.Format("Unkonw symbol[{0}]-{1}", i, m_strFormula[i - 1]));
            a_Tok.Code = ct;
            a_Tok.Value = m_strFormula.Substring(m_iPos, i - m_iPos);
            m_iPos = i;
            return true;
        }

    }
}
