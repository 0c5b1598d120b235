/*
 * Provides one shared MedServer through Instance, built eagerly when the type loads; the private
 * constructor blocks other instances, and the class holds no state of its own.
 */
using BRILEVIO.Data.Model;
using System.Security.Principal;
using System.Windows;
using System.DirectoryServices.AccountManagement;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    public sealed class MedServer
    {
        private MedServer()
        {            
        }

        public static MedServer Instance
        {
            get
            {
                return instance;
            }
        }
        private static readonly MedServer instance = new MedServer();       
    }   

}
