using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.Shell
{
    public class RichTextMessageDisplayer : IRichTextMessageDisplayer
    {
    }
}
