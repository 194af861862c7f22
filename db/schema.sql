create table Ht_customerExtensionBase
(
	Ht_customerId uniqueidentifier default (newid()) primary key,
	Ht_name varchar(50),
	Ht_sex int,
	Ht_telephone varchar(50),
	Ht_email varchar(100),
	Ht_mobile varchar(50),
	Ht_corpName varchar(100),
	Ht_department varchar(50),
	Ht_duties varchar(50),
	Ht_address varchar(200),
	Ht_postcode varchar(20),
	Ht_fax varchar(50),
	Ht_isaddIT int,
	ht_state int default (0)
)
go
create table ht_CustomerQusestion
(
	qid int identity(1,1) primary key,
	qguid uniqueidentifier default (newid()),
	QusMobile varchar(50),
	Qustion nvarchar(1000),
	QusDateTime datetime default (getdate()),
	ClickTime int default (0),
	qverfiy int default (0)
)
go
create table ht_CustomerProblems
(
	ProID int not null,
	cptype int not null,
	ProTitle nvarchar(500),
	ProAnswerA nvarchar(200),
	ProAnswerB nvarchar(200),
	ProAnswerC nvarchar(200),
	ProAnswerD nvarchar(200),
	ProAnswer varchar(10),
	ProcImg varchar(200)
)
go
create table ht_CustomerProblemsmark
(
	cpmid int identity(1,1) primary key,
	Mobile varchar(50),
	cptype int
)
go
create procedure ht_RegCustomer
	@name varchar(50),
	@sex int,
	@telephone varchar(50) = null,
	@email varchar(100),
	@mobile varchar(50),
	@corpName varchar(100),
	@department varchar(50) = null,
	@duties varchar(50) = null,
	@address varchar(200) = null,
	@postcode varchar(20) = null,
	@fax varchar(50) = null,
	@isaddIT int
as
	insert into Ht_customerExtensionBase(Ht_name,Ht_sex,Ht_telephone,Ht_email,Ht_mobile,Ht_corpName,Ht_department,Ht_duties,Ht_address,Ht_postcode,Ht_fax,Ht_isaddIT)
	values(@name,@sex,@telephone,@email,@mobile,@corpName,@department,@duties,@address,@postcode,@fax,@isaddIT)
go
