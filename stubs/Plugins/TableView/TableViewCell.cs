// Stand-in for the TableView plug-in (Tacticsoft): the base of a table's row cells.
using UnityEngine;

namespace Tacticsoft
{
    public class TableViewCell : MonoBehaviour
    {
        /// <summary>
        /// Cells with the same identifier are interchangeable; the type name is the same for a
        /// prefab and its clones.
        /// </summary>
        public string reuseIdentifier
        {
            get { return GetType().Name; }
        }
    }
}
