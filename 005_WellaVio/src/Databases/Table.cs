/*
 * Attribute that maps an entity class to a table name; GetTableName falls back to the class name.
 */
using System;

namespace WellaVio.Databases
{
	public class Table : Attribute
	{
		public string Name { get; private set; }
		
		public Table(string name)
		{
			Name = name;
		}

		public static string GetTableName(System.Type type)
		{
			Table table = System.Attribute.GetCustomAttribute(type, typeof(Table)) as Table;
			return table == null ? type.Name : table.Name;
		}
	}

}
