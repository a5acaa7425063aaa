using System;

namespace FastDynamicPropertyAccessor
{
	/// <summary>
	/// Summary description for PropertyAccessorException.
	/// </summary>
	public class PropertyAccessorException:Exception
	{
		public PropertyAccessorException(string message):base(message)
		{
		}
	}
}
