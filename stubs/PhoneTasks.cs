// Stand-in for the phone's tasks (Microsoft.Phone.Tasks) and its activation event data
// (Microsoft.Phone.Shell), which do not exist on this desktop. Each task's Show() writes one
// line naming the task and the values it was given.
using System;

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("MarketplaceReviewTask");
        }
    }

    public class MarketplaceSearchTask
    {
        public string SearchTerms;

        public void Show()
        {
            Console.WriteLine("MarketplaceSearchTask SearchTerms=" + SearchTerms);
        }
    }

    public class WebBrowserTask
    {
        public string URL;

        public void Show()
        {
            Console.WriteLine("WebBrowserTask URL=" + URL);
        }
    }

    public class EmailComposeTask
    {
        public string To;
        public string Subject;

        public void Show()
        {
            Console.WriteLine("EmailComposeTask To=" + To + " Subject=" + Subject);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ActivatedEventArgs : EventArgs
    {
    }
}
