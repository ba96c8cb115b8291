/*
 * Persistent bank names; bankLoader0, pinned to zero, is the only one.
 */
namespace ELDATO
{
    public enum persistBankName { bankLoader0 = 0 }
}
