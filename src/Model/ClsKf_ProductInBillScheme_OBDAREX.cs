/*
 * Product-receipt scan record with no fields beyond the inherited receipt scan record.
 */
namespace Model
{
    public class ClsKf_ProductInBillScheme_OBDAREX : ClsKf_POStockInBillScheme_OBDAREX
    {
    }
}
