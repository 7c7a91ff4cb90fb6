namespace PELRETO.FENVAREN.Customers
{
   using System;

   /// <summary>
   /// A <see cref="IBusinessUnitBreadcrumb"/> is a node in the breadcrumb widget.
   /// </summary>
   /// <remarks>
   /// The widget may contain many instances of <see cref="IBusinessUnitBreadcrumb"/> so long as they 
   /// correspond to business units and their friendly type and name are unique.
   /// </remarks>
   public interface IBusinessUnitBreadcrumb
   {
      /// <summary>
      /// Gets the <see cref="BusinessUnit.BusinessUnitID">parent business unit identifier</see> of this node in the
      /// breadcrumb widget.
      /// </summary>
      /// <value>
      /// Null exactly when the node is the root node.
      /// </value>
      Int32? ParentBusinessUnitID { get; }

      /// <summary>
      /// Gets the <see cref="BusinessUnit.Type"/> of this node in the breadcrumb widget.
      /// </summary>
      BusinessUnit.Type_Code Type { get; }

      /// <summary>
      /// Gets the type name, for example, &ldquo;Location&rdquo;
      /// </summary>
      String TypeName { get; }
      
      /// <summary>
      /// Gets the display name of this node in the breadcrumb widget.
      /// </summary>
      String Name { get; }

      /// <summary>
      /// Gets a value indicating whether the breadcrumb is a link that the user can click and navigate to
      /// <see cref="BusinessUnit.BusinessUnitID" />.
      /// </summary>
      /// <value>
      ///   <c>True</c> if breadcrumb is hyperlink; otherwise, <c>false</c>.
      /// </value>
      Boolean BreadcrumbIsHyperlink { get; }
   }
}
