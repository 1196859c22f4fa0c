-- Stand-in for the ERP's accounts and suppliers, which the product reads through the views
-- h_v_K3_Account and h_v_OBDAREX_Supplier: here tables of that name with the columns the library reads.
create table h_v_K3_Account (HItemID bigint primary key, HNumber varchar(50), HName varchar(100), HStopflag bit default 0)
GO
create table h_v_OBDAREX_Supplier (HItemID bigint primary key, HNumber varchar(50), HName varchar(100), HStopflag bit default 0, HRemark varchar(200), HBarCode varchar(50))
GO
