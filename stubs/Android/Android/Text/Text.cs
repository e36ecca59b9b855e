// Stand-in for Android.Text on the phone stand-in: input types, text changes, HTML reduced to its text, the link movement method.
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextFlagCapCharacters = 0x1000, TextFlagCapWords = 0x2000, TextFlagCapSentences = 0x4000, TextFlagMultiLine = 0x20000,
        TextVariationUri = 0x10, TextVariationEmailAddress = 0x20, TextVariationPersonName = 0x60, TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90,
        NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000,
    }

    /// <summary>
    /// Only Text is carried in this stub; the Xamarin class also gives Start, BeforeCount and
    /// AfterCount.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs (System.Collections.Generic.IEnumerable<char> text) { Text = text; }
        public System.Collections.Generic.IEnumerable<char> Text { get; }
    }

    public interface ISpanned : Java.Lang.ICharSequence { }

    sealed class Spanned : Java.Lang.Object, ISpanned
    {
        readonly string _text;
        public Spanned (string text) { _text = text; }
        public override string ToString () => _text;
    }

    public static class Html
    {
        /// <summary>The text of the markup: &lt;br&gt; and &lt;p&gt; become line breaks, other tags go, entities are decoded.</summary>
        public static ISpanned FromHtml (string source)
        {
            var s = Regex.Replace (source ?? "", @"<\s*(br|/p)\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace (s, "<[^>]*>", "");
            // Unlike Android, which keeps bold, links and other styling as spans, this stub
            // returns plain text only.
            return new Spanned (WebUtility.HtmlDecode (s).Trim ());
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public sealed class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod ();
    }
}

namespace Android.Text.Style { internal sealed class Placeholder { } }
namespace Android.Text.Format { public sealed class DateUtils { } }
