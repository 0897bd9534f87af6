using System.Runtime.CompilerServices;

// The spot-sale view (015 SpotSaleMain) makes the query view models of its pages.
[assembly: InternalsVisibleTo("LANVOVIK")]
