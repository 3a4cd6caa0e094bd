// Stand-in for Unity IAP's receipt validation namespace (only imported by IAPHelper; nothing in it is used).
namespace UnityEngine.Purchasing.Security;

internal static class ReceiptValidation
{
}
