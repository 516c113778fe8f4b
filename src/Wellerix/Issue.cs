/*
 * Serializable issue record: its id, name and list of target pictures.
 */
using System.Collections.Generic;

namespace Wellerix
{
    [System.Serializable]
    public class Issue
    {
        public int issue_id;
        public string issue_name;
        public List<Target> target_list;
    }
}
