/*
 * Binds data source records to grid rows one at a time from an enumerator over the grid data
 * view's adapter records. _currentIndex counts the bound records, and -1 makes the next bind start
 * with a fresh enumerator.
 */
using System.Collections.Generic;
using Infragistics.Web.UI.Framework.Data;
using System.Web.UI;

namespace Infragistics.Web.UI.GridControls
{
    public class GridDataBot
    {
        BaseGrid grid;
        IEnumerator<DataRecord> _recordsEnumerator;
        int _currentIndex = -1;

        public GridDataBot( BaseGrid grid )
        {
            this.grid = grid;
        }

        public virtual BaseGrid Grid
        {
            get
            {
                return grid;
            }
        }

        public virtual bool BindRow( ControlDataRecord row, int index )
        {
            // Negative and next-in-sequence indexes bind directly. Any other index restarts from
            // record 0 and rebinds until it is reached: after index 2, a request for 5 binds
            // records 0 to 5 into the same row, while asking for 10 with only 4 records returns
            // false.
            if ( index < 0 || index == _currentIndex + 1 )
                return BindRow( row );

            _currentIndex = -1;

            do
            {
            } while ( _currentIndex != index && BindRow( row ) );

            return ( _currentIndex == index );
        }

        public virtual bool BindRow( ControlDataRecord row )
        {
            DataSourceObjectView view = this.Grid.GetDataView();
            if ( this._currentIndex == -1 )
            {
                if ( view.DataAdapter.Records == null )
                    return false;

                this._recordsEnumerator = view.DataAdapter.Records.GetEnumerator();
                this._recordsEnumerator.Reset();
            }
            else if ( this._recordsEnumerator != null )
            {
                // If Current is null, the cursor is re-walked to the last bound record: for
                // _currentIndex 2 that takes three MoveNext calls, so the next call yields record
                // 3.
                if ( _recordsEnumerator.Current == null )
                {
                    int pos = -1;
                    _recordsEnumerator.Reset();
                    while (pos < this._currentIndex && _recordsEnumerator.MoveNext())
                    {
                        pos++;
                    }
                }
            }

            if ( this._recordsEnumerator != null && _recordsEnumerator.MoveNext() )
            {
                this._currentIndex++;
                row.DataSourceRecord = this._recordsEnumerator.Current;
                return true;
            }

            row.DataSourceRecord = null;
            return false;
        }
    }
}
