/*
 * Class with one public OpenDrawer method whose body is empty.
 */
namespace WellaVio.Server
{
    public class ChashDrawer
    {
        public void OpenDrawer()
        {
        }
    }
}
