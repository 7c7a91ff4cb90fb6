/*
 * Removes javascript showDocument anchor tags from HTML while keeping the text inside them.
 */
using System;

namespace AndroidFENVAREN.Services.Utility
{
	public class LinkStripper
	{
		public static string StripLinks(string html)
		{
			string val = html;

			while (val.Contains(@"<a href=""javascript:showDocument('"))
			{
				int href = val.IndexOf(@"<a href=""javascript:showDocument('");
				int openTag = val.IndexOf(">", href) + 1;
				int closeTag = val.IndexOf("</a>", openTag);
				int linkLength = closeTag + 4;
				// Keeps the anchor's inner text and drops both tags, e.g. x<a
				// href="javascript:showDocument('1')">Doc</a>y becomes xDocy.
				val = val.Substring(0, href) + val.Substring(openTag, closeTag - openTag) + val.Substring(linkLength);
			}

			return val;
		}
	}
}
