/*
 * Holds one page of time-stamp token records together with the paging figures that describe it.
 * Each property is a plain field-backed get and set with no checks. Nothing here ties Pages to
 * AllElementsCount and PageSize, so whoever fills the object sets them consistently.
 */
using System.Collections.Generic;

namespace TsaClientApplication
{
    public class PagedData
    {
        /// <summary>
        /// No range check is made, so any int, including zero or negative, is stored.
        /// </summary>
        int currenPage;
        public int CurrenPage
        {
            get { return currenPage; }
            set { currenPage = value; }
        }

        /* Total number of elements in database */
        int allElementsCount;
        public int AllElementsCount
        {
            get { return allElementsCount; }
            set { allElementsCount = value; }
        }

        /* Number of pages */
        int pages;
        public int Pages
        {
            get { return pages; }
            set { pages = value; }
        }

        /* Page size */
        int pageSize;
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        /// <summary>
        /// This is null until a caller assigns a list, since reference fields default to null.
        /// </summary>
        List<TimeStampTokenDataInfo> elementsOnCurrentPage;
        public List<TimeStampTokenDataInfo> ElementsOnCurrentPage
        {
            get { return elementsOnCurrentPage; }
            set { elementsOnCurrentPage = value; }
        }
    }
}
