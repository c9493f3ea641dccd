using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Configuration;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.UnityLocator;
using Unity;
using Xunit;

namespace SqlData.Tests
{
    /// <summary>
    /// 003's SQL data access against the SQL Server stand-in (127.0.0.1, port CMS_SQL_PORT, else 14330).
    /// Each test recreates the table TestNote and its procedures.
    /// </summary>
    public class SqlRepositoryTests
    {
        /// <summary>
        /// Created comes from the column default GETDATE(), because TestNote_Add does not take it.
        /// OtherTitles is filled only by DigestMapper. The table's Legacy column has no property,
        /// and the schema test expects GetColumns to leave it out.
        /// </summary>
        public class TestNote : Int32EntityObject
        {
            public string Title { get; set; }
            public string Body { get; set; }
            public DateTime? Created { get; set; }
            public List<string> OtherTitles { get; set; }
        }

        /// <summary>
        /// Reads TestNote_Digest: the note from the first result, the other titles from the second;
        /// @Total is an output parameter.
        /// </summary>
        private class DigestMapper : BaseSqlEntityDataMapper<TestNote, int>
        {
            /// <summary>
            /// Kept after MapTo so the test can read the value SQL Server writes into the output
            /// parameter once the procedure has run.
            /// </summary>
            public SqlParameter Total { get; private set; }

            public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
            {
                // The base parameters come from the parameter object, here only Id. @Total is
                // appended because that object has no counterpart for it.
                var result = base.MapTo(sp, parameter, isForCreate);
                // A new parameter is made on each call. Output direction lets TestNote_Digest
                // assign COUNT(*) to it.
                Total = new SqlParameter("@Total", SqlDbType.Int) { Direction = ParameterDirection.Output };
                result.Add(Total);
                return result;
            }

            public override TestNote MapFromMulti(string sp, SqlDataReader reader, TestNote stepEntity, int index)
            {
                // index is the result set number. Set 0 yields the note itself, and each row of
                // set 1 adds one title. For notes Gamma, Alpha and Beta with Alpha's Id, set 0
                // gives Alpha and set 1 gives Beta, then Gamma.
                if (index == 0)
                {
                    stepEntity = MapFrom(sp, reader);
                    stepEntity.OtherTitles = new List<string>();
                }
                else
                {
                    stepEntity.OtherTitles.Add(reader.GetString(0));
                }
                return stepEntity;
            }
        }

        /// <summary>
        /// Run in order for each test. Procedures are dropped before the table, and IF EXISTS lets
        /// the first run start on an empty database. TestNote_Add returns the new identity through
        /// RETURN, and TestNote_SelectAll orders by Id, so FindAll lists notes in the order they
        /// were added.
        /// </summary>
        private static readonly string[] Schema =
        {
            "DROP PROCEDURE IF EXISTS TestNote_Add, TestNote_Save, TestNote_Delete, TestNote_SelectOne, TestNote_SelectAll, TestNote_Digest",
            "DROP TABLE IF EXISTS TestNote",
            @"CREATE TABLE TestNote (TestNoteId int IDENTITY(1,1) NOT NULL PRIMARY KEY, Title nvarchar(100) NOT NULL,
                Body nvarchar(max) NULL, Created datetime NOT NULL DEFAULT GETDATE(), Legacy int NULL)",
            @"CREATE PROCEDURE TestNote_Add @Title nvarchar(100), @Body nvarchar(max) AS
              BEGIN
                SET NOCOUNT ON
                INSERT INTO TestNote (Title, Body) VALUES (@Title, @Body)
                RETURN SCOPE_IDENTITY()
              END",
            "CREATE PROCEDURE TestNote_Save @Id int, @Title nvarchar(100), @Body nvarchar(max) AS UPDATE TestNote SET Title = @Title, Body = @Body WHERE TestNoteId = @Id",
            "CREATE PROCEDURE TestNote_Delete @Id int AS DELETE FROM TestNote WHERE TestNoteId = @Id",
            "CREATE PROCEDURE TestNote_SelectOne @Id int AS SELECT TestNoteId, Title, Body, Created FROM TestNote WITH (NOLOCK) WHERE TestNoteId = @Id",
            "CREATE PROCEDURE TestNote_SelectAll AS SELECT TestNoteId, Title, Body, Created FROM TestNote ORDER BY TestNoteId",
            @"CREATE PROCEDURE TestNote_Digest @Id int, @Total int OUTPUT AS
              BEGIN
                SELECT @Total = COUNT(*) FROM TestNote
                SELECT TestNoteId, Title, Body FROM TestNote WHERE TestNoteId = @Id
                SELECT Title FROM TestNote WHERE TestNoteId <> @Id ORDER BY Title
              END",
        };

        /// <summary>
        /// Created by the field initializer, which runs before the constructor body installs this
        /// test's locator.
        /// </summary>
        private readonly BusinessServiceFacade<TestNote, int> _notes = new BusinessServiceFacade<TestNote, int>();

        public SqlRepositoryTests()
        {
            // The connection string comes from the setting CurrentSqlConnection (App.config), pointed at the stand-in's port.
            var connectionString = new SqlConnectionStringBuilder(DataRepositoryConfiguration.SqlConnectionString)
            {
                DataSource = "127.0.0.1," + (Environment.GetEnvironmentVariable("CMS_SQL_PORT") ?? "14330")
            }.ConnectionString;
            // One connection runs all the schema statements in order, with no transaction around
            // them.
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                foreach (var sql in Schema)
                {
                    using (var command = new SqlCommand(sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }

            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            DependencyServiceLocator.Current = locator;
            // The factory is registered from the same connection string that built the schema, so
            // every test works on the table just created.
            locator.Register(SqlEntityDataRepositoryConfiguration<TestNote, int>.CreateUnitOfWorkFactory(connectionString));
            var repository = SqlEntityDataRepositoryConfiguration<TestNote, int>.CreateRepository();
            // These names match the procedures in Schema. TestNote_Digest is not set here because
            // it is called only through ExecuteMultiReader.
            repository.AddSpName = "TestNote_Add";
            repository.UpdateSpName = "TestNote_Save";
            repository.RemoveSpName = "TestNote_Delete";
            repository.FindOneSpName = "TestNote_SelectOne";
            repository.FindAllSpName = "TestNote_SelectAll";
            locator.Register<IEntityDataRepository<TestNote, int>>(repository);
        }

        /// <summary>
        /// Resolved from the current locator on each use. Each Get in the tests is paired with a
        /// Close.
        /// </summary>
        private static IUnitOfWorkFactory<TestNote> Factory
        {
            get { return DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<TestNote>>(); }
        }

        [Fact]
        public void Adds_finds_saves_and_removes_rows_through_procedures()
        {
            var first = new TestNote { Title = "First", Body = "body" };
            _notes.Add(first);
            _notes.Add(new TestNote { Title = "Second" });
            // The Id comes from TestNote_Add's RETURN SCOPE_IDENTITY(). In a freshly created
            // IDENTITY(1,1) table the first note gets 1.
            Assert.True(first.Id > 0);

            var found = _notes.FindOne(first.Id);
            Assert.Equal("body", found.Body);
            // Filled by the column default, because the entity's Created was never sent.
            Assert.NotNull(found.Created);
            Assert.Equal(new[] { "First", "Second" }, _notes.FindAll().Select(p => p.Title).ToArray());

            found.Title = "First, edited";
            // Body is nullable in the table, so saving null stores NULL. Title is NOT NULL and
            // must stay set.
            found.Body = null;
            _notes.Save(found);
            var saved = _notes.FindOne(first.Id);
            Assert.Equal("First, edited", saved.Title);
            Assert.Null(saved.Body);

            _notes.Remove(saved);
            Assert.Null(_notes.FindOne(first.Id));
            Assert.Equal(new[] { "Second" }, _notes.FindAll().Select(p => p.Title).ToArray());
        }

        [Fact]
        public void Rolled_back_transaction_leaves_no_row_and_committed_one_keeps_it()
        {
            var draft = new TestNote { Title = "Draft" };
            // Inside the block FindOne sees the uncommitted row. Disposing without Commit undoes
            // the insert.
            using (new BusinessServiceTransaction<TestNote>())
            {
                _notes.Add(draft);
                Assert.Equal("Draft", _notes.FindOne(draft.Id).Title);
            }
            // draft.Id still holds the Id assigned inside the rolled-back transaction, but no row
            // has it any more.
            Assert.Null(_notes.FindOne(draft.Id));

            using (var transaction = new BusinessServiceTransaction<TestNote>())
            {
                _notes.Add(new TestNote { Title = "Kept" });
                transaction.Commit();
            }
            // Only "Kept" is left, because the Draft insert was rolled back.
            Assert.Equal(new[] { "Kept" }, _notes.FindAll().Select(p => p.Title).ToArray());
        }

        [Fact]
        public void Schema_builder_reads_table_columns_keys_and_procedure_parameters()
        {
            // The cast gives access to the unit of work's open Connection, which both builder
            // calls below use.
            var unitOfWork = (SqlUnitOfWork<TestNote>)Factory.Get();
            var builder = new MsSqlSchemaBuilder();

            // Each column is formatted as "column:property" plus key and identity flags, then
            // sorted so the builder's order does not matter.
            var columns = builder.GetColumns<TestNote>(unitOfWork.Connection)
                .Select(c => c.SqlColumnName + ":" + c.EntityPropertyName + (c.IsPrimaryKey ? " key" : "") + (c.IsIdentity ? " identity" : ""))
                .OrderBy(p => p);
            // Passes null as the schema argument. The names come back without their @ prefix.
            var parameters = builder.GetStoredProcedureParameters(unitOfWork.Connection, null, "TestNote_Digest").Select(p => p.Name).OrderBy(p => p);
            Factory.Close();

            Assert.Equal(new[] { "Body:Body", "Created:Created", "TestNoteId:Id key identity", "Title:Title" }, columns);
            Assert.Equal(new[] { "Id", "Total" }, parameters);
        }

        [Fact]
        public void Multi_reader_reads_two_result_sets_and_an_output_parameter()
        {
            _notes.Add(new TestNote { Title = "Gamma" });
            var alpha = new TestNote { Title = "Alpha", Body = "text" };
            _notes.Add(alpha);
            _notes.Add(new TestNote { Title = "Beta" });
            var mapper = new DigestMapper();

            var unitOfWork = (SqlUnitOfWork<TestNote>)Factory.Get();
            // Runs on the unit of work's connection and transaction. The anonymous object supplies
            // @Id, and DigestMapper adds @Total.
            var digest = SqlUtility<TestNote, int>.ExecuteMultiReader(unitOfWork.Connection, unitOfWork.Transaction, "TestNote_Digest", new { alpha.Id }, mapper);
            Factory.Close();

            Assert.Equal(alpha.Id, digest.Id);
            Assert.Equal("text", digest.Body);
            // The other titles come back sorted by the procedure's ORDER BY Title, not in
            // insertion order.
            Assert.Equal(new[] { "Beta", "Gamma" }, digest.OtherTitles);
            // COUNT(*) counts all three notes. The value is read from the parameter kept by the
            // mapper.
            Assert.Equal(3, mapper.Total.Value);
        }
    }
}
