/*
 * Bundles both argument objects with the block's rectangle. Only Arguments_mo can be replaced
 * after construction. The other argument object and the rectangle are read-only properties.
 */
using System.Drawing;

namespace WellaVio.Forms.Norlezo
{
    public class event_data
    {
        private BlockArguments arguments;
        private BlockMOArguments arguments_mo;
        private Rectangle local;

        public event_data ( BlockArguments args, BlockMOArguments args_mo, Rectangle rect )
        {
            arguments = args;
            Arguments_mo = args_mo;
            local = rect;
        }
        
        public BlockMOArguments Arguments_mo { get => arguments_mo; set => arguments_mo = value; }
        public BlockArguments argumentos => arguments;
        public Rectangle posicao_bloco => local;
    }
}
