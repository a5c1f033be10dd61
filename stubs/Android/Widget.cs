// Stands in for Android.Widget: the text and image views the app fills. They keep what they are
// given (text, colours, images) so a caller can read it back; nothing is drawn.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        readonly Drawable[] compoundDrawables = new Drawable[4];

        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; } = "";

        public string Hint { get; set; }

        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        public ColorStateList HintTextColors { get; private set; }

        public GravityFlags Gravity { get; set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        /// <summary>Fixed: nothing is measured here.</summary>
        public int LineHeight => 40;

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();

        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            compoundDrawables[0] = left;
            compoundDrawables[1] = top;
            compoundDrawables[2] = right;
            compoundDrawables[3] = bottom;
        }

        public Drawable[] GetCompoundDrawables() => (Drawable[])compoundDrawables.Clone();
    }

    public class EditText(Context context) : TextView(context);

    public class Button(Context context) : TextView(context);

    public class ImageView(Context context) : View(context)
    {
        public Drawable Drawable { get; private set; }

        /// <summary>Stand-in only: the id last given to SetImageResource (0 after SetImageDrawable).</summary>
        public int ResourceId { get; private set; }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ResourceId = 0;
        }

        public void SetImageResource(int resId)
        {
            Drawable = Resources.LoadDrawable(resId);
            ResourceId = resId;
        }
    }

    public class ImageButton(Context context) : ImageView(context);
}
