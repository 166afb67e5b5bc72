// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling: an ObservableCollection that loads its
// next items through OnLoadMore while OnCanLoadMore allows, one load at a time.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        private bool _isLoadingMore;

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool CanLoadMore => !_isLoadingMore && (OnCanLoadMore?.Invoke() ?? true);

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        public async Task LoadMoreAsync()
        {
            if (!CanLoadMore || OnLoadMore == null)
                return;

            _isLoadingMore = true;
            try
            {
                AddRange(await OnLoadMore());
            }
            finally
            {
                _isLoadingMore = false;
            }
        }
    }
}
