/*
 * Pairs a symbol string with its sub-symbols; both fields default to null.
 */
namespace ObneVia
{
    public struct SymbolValue
    {        
        public string Symbol;
        public string SubSymbols;  
    }
}
