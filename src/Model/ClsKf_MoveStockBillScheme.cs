/*
 * Scan record for stock transfers that adds a second warehouse ID, HSCWhID, to the inherited scan
 * fields.
 */
namespace Model
{
    public class ClsKf_MoveStockBillScheme : ClsKf_POStockInBillScheme_OBDAREX
    {
        public long HSCWhID;
    }
}
