namespace WellaVio.Exceptions
{
	public class LogicalException:System.Exception
	{
		public LogicalException(string message):base(message)
		{
		}

        /// <summary>
        /// Throws when value is null, and fieldName names the field in the message.
        /// </summary>
        public static void CheckNull(object value, string fieldName)
        {
            if (value == null)
                throw new LogicalException(string.Format("Field {0} cannot be null.",fieldName));

        }
	}
}
