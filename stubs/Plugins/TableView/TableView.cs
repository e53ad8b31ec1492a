// Stand-in for the TableView plug-in (Tacticsoft): a vertical table that asks its data source for
// the row count, row sizes and cells, keeps the cells of the visible rows as its children and
// reuses the others by identifier.
using System.Collections.Generic;
using UnityEngine;

namespace Tacticsoft
{
    public class TableView : MonoBehaviour
    {
        private bool m_reloadPending;
        private bool m_laidOut;
        private float m_scroll;
        // m_rowTops[i] is the distance from the top of the table to row i; the last entry is the total.
        private float[] m_rowTops = { 0f };
        private readonly Dictionary<int, TableViewCell> m_visibleCells = new Dictionary<int, TableViewCell>();
        private readonly Dictionary<string, Stack<TableViewCell>> m_reusableCells = new Dictionary<string, Stack<TableViewCell>>();

        public ITableViewDataSource dataSource { get; set; }

        /// <summary>
        /// Distance from the top of the table to the top of the view, kept inside the content.
        /// </summary>
        public float scroll
        {
            get { return m_scroll; }
            set
            {
                LayOutIfPending();
                m_scroll = Mathf.Max(0f, Mathf.Min(value, m_rowTops[m_rowTops.Length - 1] - GetViewHeight()));
                if (m_laidOut)
                {
                    RefreshVisibleRows();
                }
            }
        }

        /// <summary>
        /// The rows are laid out in the next Update (or before the next query), so the data source
        /// may finish setting itself up after this call.
        /// </summary>
        public void ReloadData()
        {
            m_reloadPending = true;
        }

        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            Stack<TableViewCell> pool;
            if (!m_reusableCells.TryGetValue(reuseIdentifier, out pool) || pool.Count == 0)
            {
                return null;
            }

            TableViewCell cell = pool.Pop();
            cell.gameObject.SetActive(true);
            return cell;
        }

        public TableViewCell GetCellAtIndex(int row)
        {
            LayOutIfPending();
            TableViewCell cell;
            return m_visibleCells.TryGetValue(row, out cell) ? cell : null;
        }

        /// <summary>
        /// The scroll that puts the row's top at the top of the view (the callers ask for above).
        /// </summary>
        public float GetScrollForIndex(int row, bool above)
        {
            LayOutIfPending();
            return m_rowTops[Mathf.Max(0, Mathf.Min(row, m_rowTops.Length - 2))];
        }

        private void Update()
        {
            LayOutIfPending();
        }

        private void LayOutIfPending()
        {
            if (!m_reloadPending)
            {
                return;
            }
            m_reloadPending = false;

            foreach (KeyValuePair<int, TableViewCell> visible in m_visibleCells)
            {
                Recycle(visible.Value);
            }
            m_visibleCells.Clear();

            int count = dataSource.GetNumberOfCellsForTableView(this);
            m_rowTops = new float[count + 1];
            for (int i = 0; i < count; i++)
            {
                m_rowTops[i + 1] = m_rowTops[i] + dataSource.GetSizeForIndexInTableView(this, i);
            }

            m_laidOut = true;
            scroll = m_scroll;
        }

        private void RefreshVisibleRows()
        {
            float top = m_scroll;
            float bottom = m_scroll + GetViewHeight();

            List<int> leaving = new List<int>();
            foreach (KeyValuePair<int, TableViewCell> visible in m_visibleCells)
            {
                if (!IsRowVisible(visible.Key, top, bottom))
                {
                    leaving.Add(visible.Key);
                }
            }
            foreach (int row in leaving)
            {
                Recycle(m_visibleCells[row]);
                m_visibleCells.Remove(row);
            }

            for (int row = 0; row < m_rowTops.Length - 1; row++)
            {
                TableViewCell cell;
                if (!IsRowVisible(row, top, bottom))
                {
                    continue;
                }
                if (!m_visibleCells.TryGetValue(row, out cell))
                {
                    cell = dataSource.GetCellForIndexInTableView(this, row);
                    cell.transform.SetParent(transform, false);
                    cell.gameObject.SetActive(true);
                    m_visibleCells[row] = cell;
                }
                cell.transform.localPosition = new Vector3(0f, m_scroll - m_rowTops[row], 0f);
            }
        }

        private bool IsRowVisible(int row, float top, float bottom)
        {
            return row < m_rowTops.Length - 1 && m_rowTops[row + 1] > top && m_rowTops[row] < bottom;
        }

        private void Recycle(TableViewCell cell)
        {
            cell.gameObject.SetActive(false);
            Stack<TableViewCell> pool;
            if (!m_reusableCells.TryGetValue(cell.reuseIdentifier, out pool))
            {
                pool = new Stack<TableViewCell>();
                m_reusableCells[cell.reuseIdentifier] = pool;
            }
            pool.Push(cell);
        }

        private float GetViewHeight()
        {
            return ((RectTransform)transform).rect.height;
        }
    }
}
