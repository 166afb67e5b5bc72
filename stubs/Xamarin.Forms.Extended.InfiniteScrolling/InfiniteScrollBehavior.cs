// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling: when a ListView's last item appears and
// its ItemsSource can load more, it loads more.
using System.Collections;
using System.Linq;

namespace Xamarin.Forms.Extended
{
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemAppearing -= OnItemAppearing;
            base.OnDetachingFrom(bindable);
        }

        private async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ((ListView)sender).ItemsSource;
            if (items is IInfiniteScrollLoader loader && loader.CanLoadMore &&
                Equals(((IEnumerable)items).Cast<object>().LastOrDefault(), e.Item))
            {
                await loader.LoadMoreAsync();
            }
        }
    }
}
