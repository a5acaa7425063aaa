namespace IR.Bases.Data
{
	/// <summary>
	/// Base for all data objects in the application.
	/// </summary>
	public abstract class DBObject 
	{
		/// <summary>
		/// Protected, so only subclasses are created, and each must supply TableName.
		/// </summary>
		protected DBObject()
		{
		}

		/// <summary>
		/// The internal name of the table that holds the objects for reference by the object framework.
		/// </summary>
		internal protected abstract string TableName {get;}

	}
}
