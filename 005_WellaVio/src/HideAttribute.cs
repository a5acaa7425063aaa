/*
 * Marker attribute with no members; without AttributeUsage it can be applied to any target.
 */
using System;
namespace WellaVio
{
    public class HideAttribute:Attribute
    {
        public HideAttribute() { }
    }
}
