/*
 * Declares an interface with no members; implementing it adds no behaviour.
 */
namespace CalvaVo.FieldSoftware.Shell.View
{
    public interface IRichTextMessageDisplayer
    {
    }
}
