/*
 * Holds the settings of one grid column: header text, the name of the bound data property, a width
 * value named as a percent, and a cell alignment, each a plain get/set pair with no checks.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
    /// <summary>
    /// As a struct it is copied on assignment, so setting a property on a copy read from a list or
    /// property leaves the stored value unchanged.
    /// </summary>
    public struct GridColumns
    {
        private DataGridViewContentAlignment _colAlignement;
        private string _headerText;
        private string _dataPropertyName;
        private float _itemWidthPercent;

        public GridColumns(string headerText, string dataPropertyName, float itemWidthPercent, DataGridViewContentAlignment colAlignement)
        {
            _headerText = headerText;
            _dataPropertyName = dataPropertyName;
            _itemWidthPercent = itemWidthPercent;
            _colAlignement = colAlignement;
        }
        public DataGridViewContentAlignment ColAlignement
        {
            get { return _colAlignement; }
            set { _colAlignement = value; }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; }
        }
        public string DataPropertyName
        {
            get { return _dataPropertyName; }
            set { _dataPropertyName = value; }
        }

        public float ItemWidthPercent
        {
            get { return _itemWidthPercent; }
            set { _itemWidthPercent = value; }
        }



    }
}
