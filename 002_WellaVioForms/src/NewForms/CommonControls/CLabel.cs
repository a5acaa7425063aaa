/*
 * bgLabel for the newer forms; the second constructor adds it to the given component container.
 */
using System.ComponentModel;
using WellaVio.Forms.Common;

namespace WellaVio.Forms.NewForms.CommonControls
{
    public class CLabel : bgLabel
    {
        public CLabel() { }

        public CLabel(IContainer container) => container.Add(this);
    }
}
