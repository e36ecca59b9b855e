using Android.Content;
using Android.Util;
using Android.Widget;
using TelraZo.UI.Validation;

namespace DalraNix.Widgets;

/// <summary>
/// A text field with an icon beside it, which can write its text into a property of a model.
/// </summary>
public class EditTextWithIcon : EditText, IValidatedView
{
    public EditTextWithIcon (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetImage (int iconResId)
    {
    }

    public object GetValue ()
    {
        return Text;
    }

    /// <summary>
    /// From now on every change of the text is written to the named property. If the property is
    /// unknown or read-only, nothing is written.
    /// </summary>
    public void BindToProperty (object obj, string property)
    {
        if (obj != null) {
            var boundProperty = obj.GetType ().GetProperty (property);
            TextChanged += (sender, e) => {
                if (boundProperty != null && boundProperty.CanWrite) {
                    boundProperty.SetValue (obj, Text);
                }
            };
        }
    }
}
