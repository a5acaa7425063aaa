/*
 * Holds one name that can be changed, and the constructor sets it through the property.
 */
namespace WellaVio.Types.Enums
{
    public class Local
    {
        private string _name;

        public Local(string name)
        {
            this.Name = name;            
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
