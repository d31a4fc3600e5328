using Quanedex.Entities;
using Infragistics.Windows.Ribbon;
using System;
using System.Linq;

namespace QUANEDEX.Olump.DataViews
{
    public class EveDataViewGroupFilter
    {
        /// <summary>
        /// A public delegate field rather than a property, so it stays null until assigned and any
        /// holder can replace it.
        /// </summary>
        public Action<EveDataViewGroupFilter, bool> LoadData;

        /// <summary>
        /// The unique group Id of this module
        /// </summary>
        public string GroupId { get; set; }
        /// <summary>
        /// The subgroup caption of this module
        /// </summary>
        public string SubGroupName { get; set; }
        /// <summary>
        /// The radiobutton, which fired the loading of the data
        /// </summary>
        public RadioButtonTool MenuButton { get; set; }
        /// <summary>
        /// The view with the radiobutton
        /// </summary>
        public System.Windows.Controls.UserControl ViewControl { get; set; }
        /// <summary>
        /// The function filtering the overview data
        /// </summary>
        public Func<EveDataViewGroupFilter, IQueryable<EveMeldeDaten>, bool, IQueryable<EveMeldeDaten>> FilterData { get; set; }
        /// <summary>
        /// Same shape as FilterData: given this filter, a query and a flag, returns the narrowed
        /// query; null until set.
        /// </summary>
        public Func<EveDataViewGroupFilter, IQueryable<EveSvnr>, bool, IQueryable<EveSvnr>> FilterSvNumbers { get; set; }
        public Func<EveDataViewGroupFilter, IQueryable<EveMessageProtocol>, bool, IQueryable<EveMessageProtocol>> FilterMessages { get; set; }
        public Func<EveDataViewGroupFilter, IQueryable<EveProtocol>, bool, IQueryable<EveProtocol>> FilterProtocol { get; set; }
    }

    /// <summary>
    /// All flags default to false until set explicitly.
    /// </summary>
    public class EveDataViewCapabilities
    {
        public bool CanSend { get; set; }
        public bool CanReceive { get; set; }
        public bool CanDelete { get; set; }
    }
}
