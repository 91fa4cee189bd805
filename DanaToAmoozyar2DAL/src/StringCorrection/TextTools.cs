using System;

namespace StringCorrection
{
	public class TextTools
	{
		/// <summary>
		/// The class holds only static members, and the private constructor prevents instances.
		/// </summary>
		private TextTools()
		{
		}

		/// <summary>
		/// این متد رشته ورودی را اصلاح می کند
		/// </summary>
		/// <param name="strIn">رشته ورودی</param>
		/// <returns>رشته اصلاح شده</returns>
		public static string CorrectChars(string strIn)
		{
			// The steps run left to right. The last two insert char 1741 before every 1607 and
			// 1740, including ones produced by the earlier mappings, so they must stay last.
			// Single quotes are doubled, so a'b becomes a''b.
			return strIn.Trim().Replace("'", "''").Replace(Convert.ToChar(32), Convert.ToChar(1970))
				.Replace(Convert.ToChar(1610), Convert.ToChar(1740)).Replace(Convert.ToChar(1705), Convert.ToChar(1603))
				.Replace(Convert.ToChar(1749), Convert.ToChar(1607)).Replace(Convert.ToChar(1609), Convert.ToChar(1740))
				.Replace(Convert.ToChar(1607).ToString(), Convert.ToChar(1741).ToString() + Convert.ToChar(1607).ToString())
				.Replace(Convert.ToChar(1740).ToString(), Convert.ToChar(1741).ToString() + Convert.ToChar(1740).ToString());
		}

		/// <summary>
		/// این متد رشته ورودی را به صورت معمول بر می گرداند
		/// </summary>
		/// <param name="strIn">رشته اصلاح شده ورودی </param>
		/// <returns>رشته بازگردانده شده به صورت معمولی آن</returns>
		public static string RecorrectChars(string strIn)
		{
			// This undoes only the space mapping and the inserted 1741 chars. Quote doubling and
			// the other character mappings remain. Parentheses and brackets are swapped through a
			// temporary marker so that one swap does not undo the other, so (a) becomes )a(.
			return strIn.Trim().Replace(Convert.ToChar(1970), Convert.ToChar(32))
				.Replace(Convert.ToChar(1741).ToString() + Convert.ToChar(1740).ToString(), Convert.ToChar(1740).ToString())
				.Replace(Convert.ToChar(1741).ToString() + Convert.ToChar(1607).ToString(), Convert.ToChar(1607).ToString())
				.Replace("(", "$@%").Replace(")", "(").Replace("$@%", ")")
				.Replace("[", "&%$@").Replace("]", "[").Replace("&%$@", "]");
		}
	}
}
