/*
 * A List<Patient> subclass; it adds nothing to List<T>.
 */
using System.Collections.Generic;
using BRILEVIO.Data.Model;

namespace BRILEVIO.Data.Collections
{
    public class PatientList : List<Patient>
    {
    }
}
