using System;
using System.Diagnostics.CodeAnalysis;

namespace PELRETO.FENVAREN.Logbook
{
	/// <summary>
	/// A question that accepts a free-form text answer.
	/// </summary>
	[Serializable]
	public sealed class TextQuestion : Question
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PELRETO.FENVAREN.Logbook.TextQuestion"/> class.
		/// </summary>
		/// <param name="fields">The data associated with the question.</param>
		/// <param name="sharedFields">Data shared between different questions that associate to the same alias.</param>
		/// <param name="parentGridFields">Fields relating to the parent grid question, if present.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <c>fields</c> is <c>null</c>.  <c>sharedFields</c> is <c>null</c>.
		/// </exception>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "textFields", Justification = "FUTURE: Use the text fields?")]
		internal TextQuestion(global::PELRETO.FENVAREN.Logbook.Data.TemplateRevisionQuestion fields, global::PELRETO.FENVAREN.Logbook.Data.Question sharedFields, PELRETO.FENVAREN.Logbook.Data.TextQuestion textFields, global::PELRETO.FENVAREN.Logbook.Data.GridDimension parentGridFields = null)
			: base(fields, sharedFields, parentGridFields)
		{}
	}
}
