-- Bill numbering: the next internal id (HCode 0) and the next bill number (HCode 1) of each bill type.
create table Xt_BillNumber (HBillType varchar(50) not null, HCode int not null, HMaxID bigint not null default 0)
GO
create procedure h_p_Xt_CreateBillID @HBillType varchar(50), @HCode int, @HUpdate int = 1
as
insert into Xt_BillNumber (HBillType, HCode, HMaxID)
select @HBillType, @HCode, 0 where not exists (select 1 from Xt_BillNumber where HBillType = @HBillType and HCode = @HCode)
update Xt_BillNumber set HMaxID = HMaxID + @HUpdate where HBillType = @HBillType and HCode = @HCode
select HMaxID + 1 - @HUpdate as HBillID from Xt_BillNumber where HBillType = @HBillType and HCode = @HCode
GO
