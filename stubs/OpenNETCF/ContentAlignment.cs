// Stand-in for OpenNETCF.Drawing.ContentAlignment, where ButtonEx places its text.
namespace OpenNETCF.Drawing
{
    public enum ContentAlignment
    {
        MiddleCenter,
        MiddleLeft
    }
}
