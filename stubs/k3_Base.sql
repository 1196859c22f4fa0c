-- Stand-in for K3's own users and procedures: t_User, GetICMaxNumOld (the next internal id of a K3 table, through an
-- output parameter, kept in ICMaxNum) and p_UpdateBillRelateData (K3's relation update after a bill is saved).
create table t_User (FUserID bigint primary key, FName varchar(50))
GO
create table ICMaxNum (FTableName varchar(50) primary key, FMaxNum bigint default 0)
GO
create procedure GetICMaxNumOld @FTableName varchar(50), @FInterID int output
as
insert into ICMaxNum (FTableName, FMaxNum) select @FTableName, 0 where not exists (select 1 from ICMaxNum where FTableName = @FTableName)
update ICMaxNum set FMaxNum = FMaxNum + 1 where FTableName = @FTableName
select @FInterID = FMaxNum from ICMaxNum where FTableName = @FTableName
GO
-- The stock-bill lines that the bill's lines name as their source get as carried-on quantity (FCommitQty) the sum of all lines naming them.
create procedure p_UpdateBillRelateData @FTranType int, @FInterID bigint, @FTableName varchar(50), @FEntryTableName varchar(50)
as
update ICStockBillEntry set FCommitQty = (select sum(e.FQty) from ICStockBillEntry e
  where e.FSourceInterId = ICStockBillEntry.FInterID and e.FSourceEntryID = ICStockBillEntry.FEntryID and e.FSourceTranType = (select FTranType from ICStockBill where FInterID = ICStockBillEntry.FInterID))
where exists (select 1 from ICStockBillEntry e where e.FInterID = @FInterID and e.FSourceInterId = ICStockBillEntry.FInterID and e.FSourceEntryID = ICStockBillEntry.FEntryID)
GO
