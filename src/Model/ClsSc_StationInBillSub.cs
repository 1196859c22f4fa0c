/*
 * An empty class: it declares no fields, no methods and no base type.
 */
namespace Model
{
    public class ClsSc_StationInBillSub
    {
    }
}
