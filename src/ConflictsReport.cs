/*
 * Exposes conflict reports through COM. Prepare renders the upgrader's conflicts dialog to HTML
 * and stores it under the target id, replacing any earlier report for that id. Report returns the
 * entry for the id most recently passed to Prepare.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GSDMLUpgrader
{
    [ComVisible(true)]
    [Guid("D8FD198D-D82A-49b5-9200-CD113742980A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ConflictsReport : IGSDMLConflictsReport
    {
        private Dictionary<int, string> m_preparedReports;
        private int m_nLastTargetId;

        #region Constructors (1) 

        public ConflictsReport()
        {
            m_preparedReports = new Dictionary<int, String>();
        }
        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        public void Prepare(Object punkConflictsDialog, int nTargetId)
        {

            // Recorded even when punkConflictsDialog is not a GSDMLUpgraderClass. In that case
            // nothing is stored, and Report throws KeyNotFoundException unless an earlier call
            // stored a report for this id.
            m_nLastTargetId = nTargetId;

            GSDMLUpgraderClass upgrader = punkConflictsDialog as GSDMLUpgraderClass;
            if (upgrader != null)
            {
                string conflictReport = upgrader.ConflictsDialog.GenerateConflictsReport();

                if (m_preparedReports.ContainsKey(nTargetId))
                {
                    m_preparedReports[nTargetId] = conflictReport;
                }
                else
                {
                    m_preparedReports.Add(nTargetId, conflictReport);
                }

            }


        }

        public string Report
        {
            get { return m_preparedReports[m_nLastTargetId]; }

        }


        #endregion Methods 
    }
}
