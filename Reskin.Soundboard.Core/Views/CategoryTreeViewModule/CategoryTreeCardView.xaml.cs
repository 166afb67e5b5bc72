using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Views.CategoryTreeViewModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryTreeCardView : ContentView
    {
        protected override void OnBindingContextChanged()
        {
            // The icon is cleared first so that a recycled cell never keeps the previous node's
            // image when its new context is null or not a CategoryTreeNode. The base passes every
            // new context on to the child views, so it runs before the early returns.
            myIcon.Source = null;
            base.OnBindingContextChanged();
            if (BindingContext == null)
            {
                return;
            }

            CategoryTreeNode treeNode = (BindingContext as CategoryTreeNode);
            if (treeNode == null)
            {
                return;
            }

            // Bound again, since setting Source above drops the XAML binding, so the icon follows
            // the node's plus and minus.
            myIcon.SetBinding(Image.SourceProperty, nameof(CategoryTreeNode.Icon));
        }

        public CategoryTreeCardView()
        {
            InitializeComponent();
        }
    }
}
