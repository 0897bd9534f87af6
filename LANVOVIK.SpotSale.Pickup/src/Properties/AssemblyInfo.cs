using System.Runtime.CompilerServices;

// The spot-sale view (LANVOVIK SpotSaleMain) makes the query view models of its pages.
[assembly: InternalsVisibleTo("LANVOVIK")]
