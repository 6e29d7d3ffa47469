/*
 * Holds one page of time-stamp token rows with its page number; the setters store values as given,
 * a null list included, with no checks.
 */
using System.Collections.Generic;

namespace DataModel
{
    public class PagedData
    {
        private int currenPage;

        public int CurrenPage
        {
            get { return currenPage; }
            set { currenPage = value; }
        }
        private List<DataModel.TimeStampTokenDataInfo> elementsOnCurrentPage;

        public List<DataModel.TimeStampTokenDataInfo> ElementsOnCurrentPage
        {
            get { return elementsOnCurrentPage; }
            set { elementsOnCurrentPage = value; }
        }

    }
}
