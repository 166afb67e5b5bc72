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
            // image when its new context is null or not a CategoryTreeNode.
            myIcon.Source = null;
            if (BindingContext == null)
            {
                return;
            }

            CategoryTreeNode treeNode = (BindingContext as CategoryTreeNode);
            if (treeNode == null)
            {
                return;
            }

            myIcon.Source = treeNode.Icon;
            base.OnBindingContextChanged();
        }

        public CategoryTreeCardView()
        {
            InitializeComponent();
        }
    }
}
