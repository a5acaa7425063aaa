namespace WellaVio.Exceptions
{
	public class LogicalException:System.Exception
	{
		public LogicalException(string message):base(message)
		{
		}

        /// <summary>
        /// Throws when o is null, and p names the field in the message.
        /// </summary>
        public static void CheckNull(object o, string p)
        {
            if (o == null)
                throw new LogicalException(string.Format("Field {0} cannot be null.",p));

        }
	}
}
