/*
 * Pairs the text shown for a list entry with the typed value it stands for.
 */
namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
   public class ListOption<T>
   {
      public T Value
      {
         get;
         set;
      }

      public string Text
      {
         get;
         set;
      }

      public ListOption(string text, T value)
      {
         Value = value;
         Text = text;
      }
   }
}
