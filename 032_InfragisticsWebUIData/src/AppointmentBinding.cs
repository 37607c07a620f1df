using System;
using System.ComponentModel;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
    /// <summary>
    /// Provides mapping to UltraWebScheduleData <see cref="Appointment"/> object.
    /// </summary>
    public class AppointmentBinding : ActivityBinding
    {
        #region Members
        /// <summary>
        /// Identifier for AppointmentBinding's Subject member. 
        /// </summary>
        /// <seealso cref="SubjectMember"/>
        public const string SubjectId = "Subject";
        /// <summary>
        /// Identifier for AppointmentBinding's Description member. 
        /// </summary>
        /// <seealso cref="DescriptionMember"/>
        public const string DescriptionId = "ActivityDescription";
        /// <summary>
        /// Identifier for AppointmentBinding's Location member. 
        /// </summary>
        /// <seealso cref="LocationMember"/>
        public const string LocationId = "Location";
        #endregion
        #region AppointmentBinding method overrides

        // Not public so the end users don't accidentally end up instantiating it.
        // 
        protected internal AppointmentBinding()
        { }

        /// <summary>
        /// This overrides ActivityBinding's version so that rows produce Appointment objects, built
        /// with the same WebScheduleInfo.
        /// </summary>
        protected internal override object CreateInstance()
        {
            // The appointment gets this binding's WebScheduleInfo, just as activities do in the
            // base class.
            var appointment = new Appointment( this.WebScheduleInfo );
            return appointment;
        }

        // Handle the setting of key.
        // 
        protected internal override void SetDataKeyProperty( object instance, object[] keyValue )
        {
            // This uses its own cast instead of the base method, so only Appointment instances
            // receive the key. Anything else is ignored.
            Appointment appointment = instance as Appointment;

            // Only keyValue[0] is applied, so an empty array throws.
            if ( null != appointment )
                appointment.DataKey = keyValue[0];
        }
        #endregion
        #region Subject

        /// <summary>
        /// Specifies which column from the data source that the <see cref="Appointment.Subject"/> is mapped to.
        /// </summary>
        [LocalizedDescription("LD_AppointmentsDataBinding_P_SubjectMember")]
        [DefaultValue(AppointmentBinding.SubjectId)]
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [WebScheduleDataBinding(typeof(Appointment), AppointmentBinding.SubjectId, typeof(System.String))]
        public virtual string SubjectMember
        {
            get
            {
                // An unset mapping reads as the column "Subject".
                return this.GetValue(SubjectId, SubjectId);
            }
            set
            {
                this.SetValue(SubjectId, value);
            }
        }

        /// <summary>
        /// Returns true if the <see cref="SubjectMember"/> property should be serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeSubjectMember()
        {
            // Serialized only when the column differs exactly from "Subject".
            return !this.SubjectMember.Equals(SubjectId);
        }
        #endregion
        #region Description

        /// <summary>
        /// Specifies which column from the data source that the <see cref="Appointment.Description"/> is mapped to.
        /// </summary>
        [LocalizedDescription("LD_AppointmentsDataBinding_P_DescriptionMember")]
        [DefaultValue(AppointmentBinding.DescriptionId)]
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [WebScheduleDataBinding(typeof(Appointment), "Description", typeof(System.String))]
        public virtual string DescriptionMember
        {
            get
            {
                // The default column is "ActivityDescription", while the binding attribute names
                // the member "Description". The column and member names differ on purpose.
                return this.GetValue(DescriptionId, DescriptionId);
            }
            set
            {
                this.SetValue(DescriptionId, value);
            }
        }

        /// <summary>
        /// Returns true if the <see cref="DescriptionMember"/> property should be serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeDescriptionMember()
        {
            // Serialized only when the column differs from "ActivityDescription".
            return !this.DescriptionMember.Equals(DescriptionId);
        }
        #endregion
        #region Location

        /// <summary>
        /// Specifies which column from the data source that the <see cref="Appointment.Location"/> is mapped to.
        /// </summary>
        [LocalizedDescription("LD_AppointmentsDataBinding_P_LocationMember")]
        [DefaultValue(AppointmentBinding.LocationId)]
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [WebScheduleDataBinding(typeof(Appointment), AppointmentBinding.LocationId, typeof(System.String))]
        public virtual string LocationMember
        {
            get
            {
                // An unset mapping reads as the column "Location".
                return GetValue(LocationId, LocationId);
            }
            set
            {
                SetValue(LocationId, value);
            }
        }

        /// <summary>
        /// Returns true if the <see cref="LocationMember"/> property should be serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeLocationMember()
        {
            // Serialized only when the column differs from "Location".
            return !this.LocationMember.Equals(LocationId);
        }
        #endregion
        #region ShouldSerialize

        /// <summary>
        /// Returns true if any of the field mappings should be serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool ShouldSerialize()
        {
            // The base covers the inherited activity mappings. These checks add the three
            // appointment text fields.
            return base.ShouldSerialize()
                || ShouldSerializeDescriptionMember()
                || ShouldSerializeLocationMember()
                || ShouldSerializeSubjectMember();
        }
        #endregion
        #region UnderlyingType

        // Returns the underlying type of the data binding, primarily for the
        // ability to automatically find field mappings.
        // 
        /// <summary>
        /// Gets the type of the object that this mapping object maps to.
        /// </summary>
        protected internal override Type UnderlyingType { get { return typeof( Appointment ); } }
        #endregion
    }
}
