/*
 * Page whose app bar button returns to the previous page, and does nothing when the back stack is
 * empty.
 */
using System;
using Microsoft.Phone.Controls;

namespace 快递搜搜
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
    }
}
