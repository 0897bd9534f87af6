/*
 * Creates a shared formula engine and hands it to the AnalyseMain singleton, so that each formula
 * change triggers a refresh there.
 */
using System;
using IUV.Engine.QFormula;

namespace LANVOVIK.Mkt.AnalyseStock.Helper
{
    public class QFormula
    {
        public static QFormulaEngine qFormulaEngine;

        /// <summary>
        /// With use false nothing is created and qFormulaEngine keeps its previous value.
        /// </summary>
        internal static void InitQFormula(bool use)
		{
			if (use)
			{
				QFormula.qFormulaEngine = new QFormulaEngine();
				QFormula.qFormulaEngine.FormulaChanged += new EventHandler(QFormula.QFormulaEngine_FormulaChanged);
				AnalyseMain.Singleton.QFormulaEngine = QFormula.qFormulaEngine;
			}

		}

		private static void QFormulaEngine_FormulaChanged(object sender, EventArgs e)
		{
            // Skips the refresh when no AnalyseMain instance is set.
            if (AnalyseMain.Singleton == null)
            {
                return;
            }
            AnalyseMain.Singleton.RefreshQformula();
		}
    }
}
