using System;
using System.Diagnostics.CodeAnalysis;

namespace PELRETO.FENVAREN.Logbook
{
	/// <summary>
	/// Represents a log instance template.
	/// </summary>
	[Serializable]
	sealed class Template
	{
		/// <summary>
		/// The data associated with the log template.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "FUTURE: Use this field?")]
		readonly PELRETO.FENVAREN.Logbook.Data.TemplateRevision _fields;

		/// <summary>
		/// Initializes a new instance of the <see cref="Template"/> class.
		/// </summary>
		/// <param name="fields">The data associated with the log template.</param>
		internal Template(PELRETO.FENVAREN.Logbook.Data.TemplateRevision fields)
		{
			// Rejected up front so that every Template holds a revision.
			if (fields == null)
				throw new ArgumentNullException("fields");
			
			_fields = fields;
		}
	}
}
