using System;

namespace WellaVio.DataAcess.Database
{
    /// <summary>One SQL type of the map: its .NET type, the reader method that reads it, and its null value.</summary>
    public class TypeAddReaderMethodName
    {
        public TypeAddReaderMethodName(Type NativeType, string ReaderMethodName, object MyNull)
        {
            this.NativeType = NativeType;
            this.ReaderMethodName = ReaderMethodName;
            this.MyNull = MyNull;
        }

        public Type NativeType { get; private set; }
        public string ReaderMethodName { get; private set; }
        public object MyNull { get; private set; }
    }
}
