/*
 * Runs the attached SearchBar's SearchCommand with the new text on every text change once the text
 * is at least three characters long. Attaching subscribes the handler and detaching unsubscribes
 * it.
 */
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Behaviors
{
    public class TextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }

        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text of two or fewer characters, including a cleared box, does not run the command.
            if (e.NewTextValue.Length >= 3)
            {
                (sender as SearchBar).SearchCommand?.Execute(e.NewTextValue);
            }
        }
    }
}
