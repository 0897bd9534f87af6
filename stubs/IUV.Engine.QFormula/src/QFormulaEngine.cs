// Stand-in for the IUV formula engine (outside code): the engine the analysis module creates to
// keep the user's indicator formulas; it tells its owner through FormulaChanged when they change.
using System;

namespace IUV.Engine.QFormula
{
    public class QFormulaEngine
    {
        public event EventHandler FormulaChanged;
    }
}
