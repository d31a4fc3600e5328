/*
 * Contract for a database update step: an identifier, a description, an applied flag and two ways
 * to run it.
 */
using System.Windows;
using System.Windows.Documents;

namespace QUANEDEX.Olump.DbUpdates
{
    internal interface IDbUpdate
    {
        string UpdateId { get; }
        string Description { get; }

        /// <summary>
        /// The flag has a public setter, so code outside the update can also change it.
        /// </summary>
        bool IsUpdateApplied { get; set; }

        void Execute();

        void Execute(Window owner, FlowDocument infoText);
    }
}
