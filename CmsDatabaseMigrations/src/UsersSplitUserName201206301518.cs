/*
 * Migration that splits the Users name data. Going up, it renames UserName to Firstname and adds a
 * nullable Lastname column. Going down, it drops Lastname and renames Firstname back to UserName.
 * The three overridden properties give the BatchMigration base its SQL script names and its up and
 * down steps, with one action in each direction.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using MigSharp;
    
    [MigrationExport(ModuleName = "Splits UserName field to Firtsname and Lastname. Then adds UserName as computed fields", Tag = "Users")]
    public class UsersSplitUserName201206301518 : BatchMigration
    {
        /// <summary>
        /// The scripts are yielded in this order, lazily, each time the property is enumerated.
        /// </summary>
        protected override IEnumerable<string> SpFileNames
        {
            get
            {
                yield return "cms_sp_CreateUser201206301518.sql";
                yield return "cms_sp_GetUserAndUserGroups201206301518.sql";
                yield return "cms_sp_GetUserForManagement201206301518.sql";
                yield return "cms_sp_GetUsersForManagement201206301518.sql";
                yield return "cms_sp_UpdateUser201206301518.sql";
                yield return "cms_sp_UsersSelectForUserGroup201206301518.sql";
                yield return "UsersAddComputedUserName201206301518.sql";
            }
        }

        protected override IEnumerable<Action<IDatabase>> UpActions
        {
            get
            {
                yield return this.ConcreteUp;
            }
        }

        protected override IEnumerable<Action<IDatabase>> DownActions
        {
            get
            {
                yield return this.ConcreteDown;
            }
        }
        
        private void ConcreteUp(IDatabase db)
        {
            // UP

            db.Tables["Users"].Columns["UserName"].Rename("Firstname");
            // Because Lastname is nullable, existing rows need no value for it. Its size is 255.
            db.Tables["Users"].AddNullableColumn("Lastname", DbType.String).OfSize(255);
        }

        private void ConcreteDown(IDatabase db)
        {
            // Down
            db.Tables["Users"].Columns["Lastname"].Drop();
            // These are ConcreteUp's steps undone in reverse order, so the schema returns to a
            // single UserName column.
            db.Tables["Users"].Columns["Firstname"].Rename("UserName");
        }
    }
}
