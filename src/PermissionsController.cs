/*
 * Tracks granted permissions as a static set of names. addPermission stores a name only if it
 * parses as a permission enum value, and shows an error alert otherwise. hasPermission checks the
 * set by the enum value's name, and resetPermissions replaces the set with an empty one.
 */
using System;
using System.Collections.Generic;

namespace ObteMex
{
    public class PermissionsController
    {
        public enum permission
        {
            canCreateTask,
            canMessageCustomer,
            canAccessBoarding,
            canAccessGrooming,
            canAccessTraining,
            canAccessAddons,
            canConfirmRequests,
            canViewCustomerContactInformation,
        }

        static Dictionary<string, bool> permissions = new Dictionary<string, bool>();

        public static void resetPermissions()
        {
            permissions = new Dictionary<string, bool>();
        }
        public static void addPermission(string type)
        {
            // Parsing is case-sensitive, so "cancreatetask" is rejected with an alert. Adding a
            // name already present does nothing.
            if(Enum.TryParse(type, out permission parsed))
            {
                if (!hasPermission(parsed))
                {
                    permissions.Add(type, true);
                }
            }
            else
            {
                App.DisplayErrorAlert("Unknown Permission Type", type);
            }
            
        }

        public static bool hasPermission(permission type)
        {
            return permissions.ContainsKey(type.ToString());
        }
    }
}
