ALTER TABLE dbo.Users ADD UserName AS (Firstname + ISNULL(N' ' + Lastname, N''))
go
