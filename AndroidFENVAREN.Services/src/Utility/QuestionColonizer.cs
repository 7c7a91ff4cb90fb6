/*
 * Collapses runs of spaces and appends a colon unless the text ends in ? or :, e.g. "Name  here"
 * becomes "Name here:".
 */
using System;
using System.Text.RegularExpressions;

namespace AndroidFENVAREN.Services.Utility
{
	public static class QuestionColonizer
	{
		public static string ColonizeQuestion(string question)
		{
			question = Regex.Replace(question, "[ ]{2,}", " ");
			if (question.EndsWith("?") || question.EndsWith(":"))
			{
				return question;
			}

			return string.Format("{0}:", question);
		}
	}
}
