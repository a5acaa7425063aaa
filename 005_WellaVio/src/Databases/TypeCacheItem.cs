using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace WellaVio.Databases
{
	/// <summary>
	/// Esta classe trata de fazer um cache do tipo para ser feito queries da entity framework
	/// Tem a vantagem de fazer cache dos esquemas das classes, se estas forem partiladas por varias databases 
	/// O tipo database so determina qual processo de leitura das entidades vai ser utilizado, o resto é igual.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class TypeCacheItem<T> : ITypeCacheItem where T : DBEntity, new()
	{

		List<Func<DbDataReader, object>> Readers;

		public Database Database { get; private set; }

		public TypeCacheItem(Database database)
		{
			Database = database;
			// This is the class name, used in the column-count error. The SQL uses the Table
			// attribute name from MakeDefaultQuery.
			TableName = typeof(T).Name;
			// buscar todas as propriedades publicas que sao colunas para poder instanciar o tipo depois,
			// são decalradas para nao chamar por varias vezes.
			Propeties = Array.FindAll(typeof(T).GetProperties(), p => Column.IsColumn(p));
			// constroi a querie que peqrcore a tabela associada a este tipo
			DefaultQuery = MakeDefaultQuery();
			// cria o criador de propeties que ser usado em cada iteração do Read[T] sendo determinado pelo tipo
			// e acabando por ser aplicado o mais rapidamente possivel para nao desperdeçar processamento durante o ciclo while
			MakeReaders();
		}
		public int GetFieldIndex(string name)
		{
			// The match ignores case and returns -1 when no column property has this name.
			return Array.FindIndex(Propeties, p => p.Name.ToUpper() == name.ToUpper());
		}
		/// <summary>
		/// A querie basica utilizada quando se chama uma read all
		/// </summary>
		public string DefaultQuery { get; private set; }
		public List<T> Query(string query)
		{
			try { return Read(Database.ExecuteReader(query)); }
			finally { Database.CloseReader(); }
		}

		private void MakeReaders()
		{
			// There is one reader per column property, in Propeties order, so column i of every
			// query must hold property i.
			Readers = new List<Func<DbDataReader, object>>();
			for (int index = 0; index < Propeties.Length; index++)
			{
				// The for variable is shared by all iterations, so each lambda needs its own copy
				// of the index.
				int i = index;
				switch (Type.GetTypeCode(Propeties[index].PropertyType))
				{


					case TypeCode.Boolean:
						// Booleans are stored as the int 1 or 0, and NULL becomes 0.
						Readers.Add((R) => R.IsDBNull(i) ? 0 : (R.GetBoolean(i) ? 1 : 0));
						break;
					case TypeCode.Char:
						Readers.Add((R) => (char)(R.IsDBNull(i) ? 0 : R.GetChar(i)));
						break;
					case TypeCode.Byte:
						{
							Readers.Add((R) => (byte)(R.IsDBNull(i) ? 0 : R.GetByte(i)));
						}
						break;
					case TypeCode.Int16:
						Readers.Add((R) => (short)(R.IsDBNull(i) ? 0 : R.GetInt16(i)));
						break;
					case TypeCode.Int32:
						Readers.Add((R) => (R.IsDBNull(i) ? 0 : R.GetInt32(i)));
						break;
					case TypeCode.Int64:
						Readers.Add((R) => (R.IsDBNull(i) ? 0L : R.GetInt64(i)));
						break;
					case TypeCode.Single:
						Readers.Add((R) => (float)(R.IsDBNull(i) ? 0D : R.GetFloat(i)));
						break;
					case TypeCode.Double:
						Readers.Add((R) => (R.IsDBNull(i) ? 0D : R.GetDouble(i)));
						break;
					case TypeCode.Decimal:
						Readers.Add((R) => (R.IsDBNull(i) ? decimal.Zero : R.GetDecimal(i)));
						break;
					case TypeCode.DateTime:
						// NULL becomes 1800-01-01.
						Readers.Add((R) => (R.IsDBNull(i) ? new DateTime(1800, 01, 01) : R.GetDateTime(i)));
						break;
					case TypeCode.String:
						// NULL becomes an empty string. A NULL byte[] stays null.
						Readers.Add((R) => R.IsDBNull(i) ? "" : R.GetString(i));
						break;
					default:
						// Any other property type throws in the constructor.
						if (Propeties[index].PropertyType == typeof(byte[]))
							Readers.Add((R) => GetBytes(R,i));
						else
							throw new Exception("Type not known: " + Propeties[index].PropertyType.Name);
						break;

				}
			}
		}

		/// <summary>
		/// This reads in 10000-byte chunks and grows the buffer after each full chunk. A 25000-byte
		/// value takes reads of 10000, 10000 and 5000.
		/// </summary>
		private byte[] GetBytes(DbDataReader R, int j)
		{
			if (R.IsDBNull(j))
				return null;
			const int CHUNK_SIZE = 10000;
			long offset = 0;
			long bytes = -1;
			long totalBytes = 0;
			byte[] outbyte = new byte[CHUNK_SIZE];
			while ((bytes == -1) || (bytes == CHUNK_SIZE))
			{
				bytes = R.GetBytes(j, offset, outbyte, (int)offset, CHUNK_SIZE);
				totalBytes += bytes;
				if (bytes == CHUNK_SIZE)
				{
					byte[] newBytes = new byte[outbyte.Length + CHUNK_SIZE];
					Array.Copy(outbyte, newBytes, outbyte.Length);	
					outbyte = newBytes;
					offset += bytes;
				}
			}
			byte[] retVal = new byte[totalBytes];
			Array.ConstrainedCopy(outbyte, 0, retVal, 0, (int)totalBytes);
			return retVal;
		}

		/// <summary>
		/// Cria uma lista de items do tipo T a partir de uma query readear
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public List<T> Read(DbDataReader reader)
		{
			// Only the column count is checked, not the names or their order.
			if (reader.FieldCount != Propeties.Length)
			{
				string error = "Número de colunas lidas (" + reader.FieldCount.ToString() + ") é diferente do número de propriedades do objecto " + TableName + "(" + Propeties.Length.ToString() + ")";
				// A single-column result is treated as an error code. Its first value is thrown
				// inside errorCode tags.
				if (reader.FieldCount == 1)
				{
					reader.Read();
					throw new Exception(
						"<errorCode>" + reader.GetValue(0).ToString() + "</errorCode>",
						new Exception(error));
				}
				throw new Exception(error);
			}
			List<T> Items = new List<T>();
			while(reader.Read())
			{
				T item = new T();
				item.TypeCache = this;
				for (var i = 0; i < Readers.Count; i++)
					item.Values.Add(Readers[i](reader));
				Items.Add(item);
			}
			return Items;

		}

		public List<T> ReadAll(string Append)
		{
			// Append goes after the FROM clause, e.g. a WHERE or ORDER BY clause.
			var Query = DefaultQuery + " " + Append;
			try { return Read(Database.ExecuteReader(Query)); }
			finally { Database.CloseReader(); }
		}
		private string MakeDefaultQuery()
		{
			string TableName = Databases.Table.GetTableName(typeof(T));
			return "SELECT " + string.Join(",",
							Array.ConvertAll(Propeties, p => TableName + "." + p.Name)) +
							" FROM " + TableName;
		}
		public string TableName { get; private set; }
		public System.Reflection.PropertyInfo[] Propeties { get; private set; }

	}
}
