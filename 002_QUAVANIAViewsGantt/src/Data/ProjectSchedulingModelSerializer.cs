/*
 * Extends the base Gantt XML serializer so a project-scheduling model keeps its work calendars,
 * model-wide settings and the extra activity, constraint and resource fields. For writing,
 * BeforeSerializing gathers every reachable calendar into _calendarsToSerialize, whose list index
 * becomes each calendar's id. The base class then writes the items through the overridden hooks,
 * which refer to calendars by that index. AfterSerializing adds the Calendars block and the
 * settings, then clears the list. For reading, BeforeDeserializing rebuilds the calendars into
 * _deserializedCalendars keyed by id before the base class reads activities and resources, so
 * their CalendarId elements resolve. Deserialize wraps the whole read in the model's _loading flag
 * and reschedules at the end.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml;


namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// Enables to serialize and deserialize the content of a Project Scheduling model to XML
    /// </summary>
    [Description("Enables to serialize and deserialize the content of a Project Scheduling model to XML")]
    public class ProjectSchedulingModelSerializer : GanttModelXmlSerializer
    {
        ///
        /// Constructor
        ///
        public ProjectSchedulingModelSerializer():base()
        {
            // Both collections are shared between the hooks of one run, so they must exist before
            // any hook is called; each run clears them again when it ends.
            _calendarsToSerialize=new ArrayList();
            _deserializedCalendars=new Hashtable();
        }

        ///
        /// Constructor
        ///
        /// <p>Indicates whether or not the serializer is intended for copy/paste features</p>
        public ProjectSchedulingModelSerializer(bool copyPaste):base()
        {
            _calendarsToSerialize=new ArrayList();
            _deserializedCalendars=new Hashtable();
            // In copy/paste mode BeforeDeserializing leaves the model's calendar, start date and
            // other settings untouched and only merges calendars and reads items.
            _copyPaste=copyPaste;
        }
		
        ///
        /// Called after the 'deserializing' operation
        ///
        protected override void AfterDeserializing(XmlDocument document, GanttModelXmlSerializer.Context context)
        {
            // The base pass runs first. The id map is cleared only after it because
            // DeserializeActivity and DeserializeResource look ids up while the base class reads
            // items. If no StartDate element was read, the model start is set to the earliest
            // activity start collected by DeserializeActivity. A value still at MaxValue means no
            // activity lowered it, and the model keeps its start date.
            base.AfterDeserializing (document, context);
            _deserializedCalendars.Clear();
            // apply start date computed at deserialization time
            if (!_startDateSpecified && _computedStartDate!=DateTime.MaxValue && context.GanttModel is ProjectSchedulingModel)
                (context.GanttModel as ProjectSchedulingModel).StartDate=_computedStartDate;
        }

        ///
        /// Called after the 'serializing' operation
        ///
        protected override void AfterSerializing(XmlDocument document, GanttModelXmlSerializer.Context context)
        {
            base.AfterSerializing (document, context);
            if (context.GanttModel is ProjectSchedulingModel)
            {
                ProjectSchedulingModel model=context.GanttModel as ProjectSchedulingModel;
                // Calendars must be written first, because each setting below is inserted just
                // before that element.
                SerializeCalendars(document.DocumentElement, context);
                // Each later element is inserted before this node, so the settings keep their
                // insertion order: StartDate, CriticalSlackThreshold, MultipleCriticalPath,
                // CalendarId, DaysPerMonth, MinutesPerDay, MinutesPerWeek, then Calendars.
                XmlNode first=document.DocumentElement.GetElementsByTagName(CalendarsTag)[0];
                XmlElement element;
                element=document.CreateElement(StartDateTag);
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(model.StartDate,dateFormat)));
                document.DocumentElement.InsertBefore(element,first);

                element=document.CreateElement(CriticalThresholdTag);
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(model.CriticalSlackThreshold)));
                document.DocumentElement.InsertBefore(element,first);

                element=document.CreateElement(MultipleCriticalPathTag);
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(model.MultipleCriticalPath)));
                document.DocumentElement.InsertBefore(element,first);

                element=document.CreateElement(CalendarIDTag);
                // The model calendar's id is its position in _calendarsToSerialize, which is the
                // same numbering SerializeCalendar writes into each calendar's id attribute.
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(_calendarsToSerialize.IndexOf(model.Calendar))));
                document.DocumentElement.InsertBefore(element,first);

                element=document.CreateElement(DaysPerMonthTag);
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(model.DaysPerMonth)));
                document.DocumentElement.InsertBefore(element,first);
                
                element=document.CreateElement(MinutesPerDayTag);
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(model.MinutesPerDay)));
                document.DocumentElement.InsertBefore(element,first);

                element=document.CreateElement(MinutesPerWeekTag);
                element.AppendChild(document.DocumentElement.OwnerDocument.CreateTextNode(XmlConvert.ToString(model.MinutesPerWeek)));
                document.DocumentElement.InsertBefore(element,first);

                // The list is cleared only now, because SerializeActivity and SerializeResource
                // read indices from it while the base class writes items.
                _calendarsToSerialize.Clear();
            }
        }

        ///
        /// Called before the 'deserializing' operation
        ///
        protected override void BeforeDeserializing(XmlDocument document, GanttModelXmlSerializer.Context context)
        {
            base.BeforeDeserializing (document, context);
            if (context.GanttModel is ProjectSchedulingModel)
            {
                ProjectSchedulingModel model=context.GanttModel as ProjectSchedulingModel;
                // Calendars are rebuilt before the base class reads activities and resources,
                // because those hooks resolve CalendarId values through _deserializedCalendars.
                DeserializeCalendars(document,model,context);

                // merge base calendars into model base calendars if required
                foreach (WorkCalendar calendar in _deserializedCalendars.Values)
                    if (calendar.IsBaseCalendar && !model.BaseCalendars.Contains(calendar))
                        model.BaseCalendars.Add(calendar);

                // In copy/paste mode the document's model calendar is ignored, so pasted content
                // cannot replace the target model's calendar.
                if (!_copyPaste)
                {
                    string val=GetNodeValue(document.DocumentElement,CalendarIDTag);
                    if (val!=null)
                    {
                        int id=XmlConvert.ToInt32(val);
                        // A Hashtable indexer returns null for a missing key, so an id with no
                        // matching Calendar element raises XmlException. Keys are the boxed ints
                        // stored by DeserializeCalendars.
                        WorkCalendar cal=(WorkCalendar)_deserializedCalendars[id];
                        if (cal==null)
                            throw new XmlException("cannot find calendar with id "+val);
                        model.Calendar=cal;
                    }
                }
                // There are three cases. If a StartDate element is present, it is applied (except
                // in copy/paste) and marked as specified, so activities do not compute one. If it
                // is absent in a normal load, the running minimum restarts at MaxValue so
                // DeserializeActivity can lower it. If it is absent in copy/paste, it is also
                // marked as specified, so no start date is computed or applied.
                if (HasNode(document.DocumentElement,StartDateTag))
                {
                    DateTime start=GetDateValue(document.DocumentElement,StartDateTag);
                    if (!_copyPaste)
                        model.StartDate=start;
                    _startDateSpecified=true;
                }
                else
                    if (!_copyPaste)
                {
                    _computedStartDate=DateTime.MaxValue;
                    _startDateSpecified=false;
                }
                else
                        _startDateSpecified=true;
                // Each setting is applied only when its element is present; a missing one keeps
                // the model's current value. An element that is present but cannot be parsed makes
                // XmlConvert throw.
                if (!_copyPaste)
                {
                    if (HasNode(document.DocumentElement,CriticalThresholdTag))
                        model.CriticalSlackThreshold=GetTimeSpanValue(document.DocumentElement,CriticalThresholdTag);
                    if (HasNode(document.DocumentElement,MultipleCriticalPathTag))
                        model.MultipleCriticalPath=GetBooleanValue(document.DocumentElement,MultipleCriticalPathTag);
                    if (HasNode(document.DocumentElement,DaysPerMonthTag))
                        model.DaysPerMonth=GetInt32Value(document.DocumentElement,DaysPerMonthTag);
                    if (HasNode(document.DocumentElement,MinutesPerDayTag))
                        model.MinutesPerDay=GetInt32Value(document.DocumentElement,MinutesPerDayTag);
                    if (HasNode(document.DocumentElement,MinutesPerWeekTag))
                        model.MinutesPerWeek=GetInt32Value(document.DocumentElement,MinutesPerWeekTag);
                }
            }
        }

        ///
        /// Called before the 'serializing' operation
        ///
        protected override void BeforeSerializing(XmlDocument document, GanttModelXmlSerializer.Context context)
        {
            base.BeforeSerializing (document, context);
            if (context.GanttModel is ProjectSchedulingModel)
            {
                // Calendars are collected before the base class writes any item, because
                // SerializeActivity and SerializeResource look up calendar indices in
                // _calendarsToSerialize.
                GetAllCalendars(context.GanttModel as ProjectSchedulingModel);
            }
        }

        #region Private Methods


        /// <summary>
        /// Accepts exactly the enum names that SerializeActivity writes through
        /// Constraint.ToString(). The match is case-sensitive, and any other text raises
        /// XmlException.
        /// </summary>
        private ActivityConstraintType ConvertToConstraintType(string v)
        {
            switch (v)
            {
                case "AsLateAsPossible":
                    return ActivityConstraintType.AsLateAsPossible;
                case "AsSoonAsPossible":
                    return ActivityConstraintType.AsSoonAsPossible;
                case "FinishNoEarlierThan":
                    return ActivityConstraintType.FinishNoEarlierThan;
                case "FinishNoLaterThan":
                    return ActivityConstraintType.FinishNoLaterThan;
                case "FinishOn":
                    return ActivityConstraintType.FinishOn;
                case "StartNoEarlierThan":
                    return ActivityConstraintType.StartNoEarlierThan;
                case "StartNoLaterThan":
                    return ActivityConstraintType.StartNoLaterThan;
                case "StartOn":
                    return ActivityConstraintType.StartOn;
                default:
                    throw new XmlException("bad constraint type specification");
            }
        }

        /// <summary>
        /// Reads back the names SerializeConstraint writes through LagFormat.ToString(); any other
        /// text raises XmlException.
        /// </summary>
        private LagFormat ConvertToLagFormat(string v)
        {
            if (v=="Duration")
                return LagFormat.Duration;
            if (v=="EllapsedDuration")
                return LagFormat.EllapsedDuration;
            if (v=="Percentage")
                return LagFormat.Percentage;
            if (v=="EllapsedPercentage")
                return LagFormat.EllapsedPercentage;
            throw new XmlException("Wrong Lag format");
        }

        /// <summary>
        /// Only "Work" and "Material" are accepted, matching the names SerializeResource writes
        /// through Type.ToString().
        /// </summary>
        private ResourceType ConvertToResourceType(string v)
        {
            if (v=="Work")
                return ResourceType.Work;
            if (v=="Material")
                return ResourceType.Material;
            throw new XmlException("Wrong resource type");
        }

        ///
        /// Reads xml data stream to deserialize the model content
        /// If no model is specified a IGanttModel instance of the xml 'model' tag attribute type is created.
        ///
        /// <param name="reader">The XmlReader instance</param>
        /// <param name="model">The model to be deserialized</param>
        public override void Deserialize(XmlReader reader, IGanttModel model)
        {
            // The _loading flag is set only when the caller passes a ProjectSchedulingModel. A
            // model created by the base class for a null argument is neither flagged nor scheduled
            // here.
            try
            {
                if (model != null && model is ProjectSchedulingModel)
                    (model as ProjectSchedulingModel)._loading=true;
                base.Deserialize(reader,model);
			
            }
            finally
            {
                // This runs even when reading fails: the flag is reset, Schedule runs on whatever
                // was loaded, and the calendar map is cleared so no stale ids reach the next run.
                if (model!=null && model is ProjectSchedulingModel)
                {
                    (model as ProjectSchedulingModel)._loading=false;
                    (model as ProjectSchedulingModel).Schedule();
                }
                _deserializedCalendars.Clear();
            }
        }

        protected override IActivity DeserializeActivity(XmlElement activity, GanttModelXmlSerializer.Context context)
        {
            IActivity act=base.DeserializeActivity (activity, context);
            // When the document gave no StartDate, each activity's start is folded through
            // TimeUtil.Min into _computedStartDate, which AfterDeserializing later applies to the
            // model.
            if (!_startDateSpecified)
                _computedStartDate=TimeUtil.Min(_computedStartDate,act.StartTime);
            if (act is SchedulingActivity)
            {
                SchedulingActivity schedact=act as SchedulingActivity;
                // A stored Duration wins. Without one, a non-milestone, non-summary activity gets
                // the working time between its start and end on WorkCalendar.Standard. Milestones
                // and summaries keep their current duration.
                if (HasNode(activity,DurationTag))
                    schedact.Duration=GetTimeSpanValue(activity,DurationTag);
                else if (!schedact.Milestone && !schedact.IsSummary)
                    schedact.Duration=WorkCalendar.Standard.WorkBetween(schedact.StartTime,schedact.EndTime);
                string val;
                // An activity's CalendarId must match an id already loaded by
                // DeserializeCalendars, otherwise XmlException is raised.
                if (HasNode(activity,CalendarIDTag))
                {
                    val=GetNodeValue(activity,CalendarIDTag);
                    if (val!=null)
                    {
                        int id=XmlConvert.ToInt32(val);
                        WorkCalendar cal=(WorkCalendar)_deserializedCalendars[id];
                        if (cal==null)
                            throw new XmlException("Calendar id "+val+" no found");
                        schedact.Calendar=cal;
                    }
                }
                // Each remaining field is optional and is read only when its element is a direct
                // child. Slack, early and late values are passed to setter methods rather than
                // properties.
                if (HasNode(activity,ActualStartTag))
                    schedact.ActualStartTime=GetDateValue(activity,ActualStartTag);
                if (HasNode(activity,FreeSlackTag))
                    schedact.SetFreeSlack(GetTimeSpanValue(activity,FreeSlackTag));
                if (HasNode(activity,TotalSlackTag))
                    schedact.SetTotalSlack(GetTimeSpanValue(activity,TotalSlackTag));
                if (HasNode(activity,EarlyStartTag))
                    schedact.SetEarlyStart(GetDateValue(activity,EarlyStartTag));
                if (HasNode(activity,EarlyFinishTag))
                    schedact.SetEarlyFinish(GetDateValue(activity,EarlyFinishTag));
                if (HasNode(activity,LateStartTag))
                    schedact.SetLateStart(GetDateValue(activity,LateStartTag));
                if (HasNode(activity,LateFinishTag))
                    schedact.SetLateFinish(GetDateValue(activity,LateFinishTag));
                // ConstraintDate is tested by value because SerializeActivity omits it when it
                // equals DateTime.MinValue. A missing element leaves the activity's constraint
                // date unchanged.
                if (GetNodeValue(activity,ConstraintDateTag)!=null)
                    schedact.ConstraintDate=GetDateValue(activity,ConstraintDateTag);
                val=GetNodeValue(activity,ConstraintTypeTag);
                if (val!=null)
                    schedact.Constraint=ConvertToConstraintType(val);
                if (HasNode(activity,CriticalTag))
                    schedact.SetCritical(GetBooleanValue(activity,CriticalTag));
                if (HasNode(activity,PriorityTag))
                    schedact.Priority=GetInt32Value(activity,PriorityTag);
                if (HasNode(activity,LevelingDelayTag))
                    schedact.LevelingDelay=GetTimeSpanValue(activity,LevelingDelayTag);
                if (HasNode(activity,PreleveledStartTag))
                    schedact.PreleveledStart=GetDateValue(activity,PreleveledStartTag);
                if (HasNode(activity,PreleveledEndTag))
                    schedact.PreleveledEnd=GetDateValue(activity,PreleveledEndTag);
                if (HasNode(activity,BaseLineStartTag))
                    schedact.BaselineStart=GetDateValue(activity,BaseLineStartTag);
                if (HasNode(activity,BaseLineEndTag))
                    schedact.BaselineEnd=GetDateValue(activity,BaseLineEndTag);
                if (HasNode(activity,BaseLineDurationTag))
                    schedact.BaselineDuration=GetTimeSpanValue(activity,BaseLineDurationTag);
            }
            return act;
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, so WeekDay elements are found inside
        /// their WeekDays wrapper and WorkingTime elements inside WorkingTimes. This method also
        /// fills existing calendars, so settings read later override inherited ones.
        /// </summary>
        private void DeserializeCalendarContent(XmlElement element, WorkCalendar calendar)
        {
            foreach (XmlElement weekday in element.GetElementsByTagName(WeekDayTag))
            {
                DayOfWeek dow=ToDayOfWeek(weekday.GetAttribute(DayTypeAttribute));
                // A day marked working=false becomes non-working. Otherwise its WorkingTime list
                // replaces the day's times, and a working day with no WorkingTime children gets an
                // empty array.
                if (!XmlConvert.ToBoolean(weekday.GetAttribute(WorkingAttribute)))
                    calendar.SetNonWorking(dow);
                else
                {
                    ArrayList wts=new ArrayList();
                    foreach (XmlElement wt in weekday.GetElementsByTagName(WorkingTimeTag))
                    {
                        // Times are xs:duration text, as written by SerializeWorkingTime; for
                        // example "PT9H" parses to 09:00.
                        TimeSpan start=XmlConvert.ToTimeSpan(wt.GetAttribute(FromTimeAttribute));
                        TimeSpan end=XmlConvert.ToTimeSpan(wt.GetAttribute(ToTimeAttribute));
                        WorkingTime workingTime=new WorkingTime(start,end);
                        wts.Add(workingTime);
                    }
                    calendar.SetWorkingTimes(dow,(WorkingTime[])wts.ToArray(typeof(WorkingTime)));
                }
            }

            foreach (XmlElement period in element.GetElementsByTagName(PeriodTag))
            {
                // Period bounds use dateFormat, which has no time zone or fractional seconds, the
                // same format SerializePeriod writes.
                DateTime start=XmlConvert.ToDateTime(period.GetAttribute(FromDateAttribute),dateFormat);
                DateTime end=XmlConvert.ToDateTime(period.GetAttribute(ToDateAttribute),dateFormat);
                if (!XmlConvert.ToBoolean(period.GetAttribute(WorkingAttribute)))
                    calendar.SetNonWorking(start,end);
                else
                {
                    ArrayList wts=new ArrayList();
                    foreach (XmlElement wt in period.GetElementsByTagName(WorkingTimeTag))
                    {
                        TimeSpan start2=XmlConvert.ToTimeSpan(wt.GetAttribute(FromTimeAttribute));
                        TimeSpan end2=XmlConvert.ToTimeSpan(wt.GetAttribute(ToTimeAttribute));
                        WorkingTime workingTime=new WorkingTime(start2,end2);
                        wts.Add(workingTime);
                    }
                    calendar.SetWorkingTimes(start,end,(WorkingTime[])wts.ToArray(typeof(WorkingTime)));
                }
            }
        }

        /// <summary>
        /// Two passes over all Calendar elements let a derived calendar appear before its base in
        /// the document. Base calendars are loaded first and derived calendars second. A derived
        /// calendar's baseCalendarId can point to any base calendar or to a derived calendar read
        /// earlier in the second pass.
        /// </summary>
        private void DeserializeCalendars(XmlDocument document, ProjectSchedulingModel model, GanttModelXmlSerializer.Context context)
        {
            _deserializedCalendars.Clear();
            foreach (XmlElement el in document.GetElementsByTagName(CalendarTag))
            {
                string name=el.GetAttribute(NameAttribute);
                int id=XmlConvert.ToInt32(el.GetAttribute(IDAttribute));
                bool basecal=XmlConvert.ToBoolean(el.GetAttribute(IsBaseCalendarAttribute));
                if (basecal)
                {
                    // see if an equal base calendar already exists
                    WorkCalendar basewc=new WorkCalendar(name,null);
                    // The content is read before comparing, so Equals sees the full calendar. When
                    // an equal base calendar already exists in the model, that instance takes the
                    // id, and the merge in BeforeDeserializing does not add a duplicate.
                    DeserializeCalendarContent(el,basewc);
                    foreach (WorkCalendar wc in model.BaseCalendars)
                        if (wc.Equals(basewc))
                        {
                            basewc=wc;
                            break;
                        }
                    _deserializedCalendars[id]=basewc;
                }
            }
            foreach (XmlElement el in document.GetElementsByTagName(CalendarTag))
            {
                string name=el.GetAttribute(NameAttribute);
                int id=XmlConvert.ToInt32(el.GetAttribute(IDAttribute));
                bool basecal=XmlConvert.ToBoolean(el.GetAttribute(IsBaseCalendarAttribute));
                if (!basecal)
                {
                    // A derived calendar without a baseCalendarId attribute makes XmlConvert throw
                    // on the empty attribute value.
                    int baseid=XmlConvert.ToInt32(el.GetAttribute(BaseCalendarIDAttribute));
                    if (_deserializedCalendars[baseid]==null)
                        throw new XmlException("base calendar of id"+baseid.ToString()+" not found");
                    WorkCalendar basewc=(WorkCalendar)_deserializedCalendars[baseid];
                    // The calendar is created on its base first, then its own WeekDay and Period
                    // settings are applied over it.
                    WorkCalendar wc=new WorkCalendar(name,basewc);
                    _deserializedCalendars[id]=wc;
                    DeserializeCalendarContent(el,wc);
                }
            }

        }

        /// <summary>
        /// Lag is read as a double and LagFormat by name, and each is applied only when present.
        /// </summary>
        protected override IConstraint DeserializeConstraint(XmlElement constraint, GanttModelXmlSerializer.Context context)
        {
            IConstraint rslt=base.DeserializeConstraint (constraint, context);
            if (rslt is SchedulingConstraint)
            {
                SchedulingConstraint c=(SchedulingConstraint)rslt;
                if (HasNode(constraint,LagTag))
                    c.Lag=GetDoubleValue(constraint,LagTag);
                if (HasNode(constraint,LagFormatTag))
                {
                    string val=GetNodeValue(constraint,LagFormatTag);
                    c.LagFormat=ConvertToLagFormat(val);
                }
            }
            return rslt;
        }

        /// <summary>
        /// A resource's type and calendar are optional. A CalendarId with no loaded calendar raises
        /// XmlException.
        /// </summary>
        protected override IResource DeserializeResource(XmlElement resource, GanttModelXmlSerializer.Context context)
        {
            IResource rslt=base.DeserializeResource (resource, context);
            if (rslt is SchedulingResource)
            {
                SchedulingResource res=rslt as SchedulingResource;
                if (HasNode(resource,TypeTag))
                    res.Type=ConvertToResourceType(GetNodeValue(resource,TypeTag));
                if (HasNode(resource,CalendarIDTag))
                {
                    string val=GetNodeValue(resource,CalendarIDTag);
                    if (val!=null)
                    {
                        int id=XmlConvert.ToInt32(val);
                        WorkCalendar cal=(WorkCalendar)_deserializedCalendars[id];
                        if (cal==null)
                            throw new XmlException("Calendar id "+val+" no found");
                        res.Calendar=cal;
                    }
                }
            }
            return rslt;
        }

        /// <summary>
        /// Ids are list positions, so each calendar may appear only once. StoreCalendar checks
        /// Contains and adds every base chain before the calendar that uses it. Only the model's
        /// base calendars and the calendars of its resources and their child resources are visited
        /// here.
        /// </summary>
        private void GetAllCalendars(ProjectSchedulingModel model)
        {
            _calendarsToSerialize.Clear();
            foreach (WorkCalendar cal in model.BaseCalendars)
            {
                StoreCalendar(cal);
            }
            foreach(SchedulingResource resource in model.Resources)
            {
                StoreCalendar(resource);
            }

        }

        /// <summary>
        /// The typed readers share one rule: a missing element raises XmlException naming the tag,
        /// and the text is parsed with XmlConvert, which is culture-invariant.
        /// </summary>
        private bool GetBooleanValue(XmlElement parent, string tagname)
        {
            string val=GetNodeValue(parent,tagname);
            if (val==null)
                throw new XmlException("Missing "+tagname+" element");
            return XmlConvert.ToBoolean(val);
        }


        private DateTime GetDateValue(XmlElement parent, string tagname)
        {
            string val=GetNodeValue(parent,tagname);
            if (val==null)
                throw new XmlException("Missing "+tagname+" element");
            return XmlConvert.ToDateTime(val,dateFormat);
        }


        private double GetDoubleValue(XmlElement parent, string tagname)
        {
            string val=GetNodeValue(parent,tagname);
            if (val==null)
                throw new XmlException("Missing "+tagname+" element");
            return XmlConvert.ToDouble(val);

        }

        private int GetInt32Value(XmlElement parent, string tagname)
        {
            string val=GetNodeValue(parent,tagname);
            if (val==null)
                throw new XmlException("Missing "+tagname+" element");
            return XmlConvert.ToInt32(val);
        }


        /// <summary>
        /// The XmlElement indexer returns the first direct child element with that name, so deeper
        /// elements are not seen. InnerText joins all text below that child, and null means the
        /// child is absent.
        /// </summary>
        private string GetNodeValue(XmlElement parent, string tagname)
        {
            XmlNode node=parent[tagname];
            if (node!=null)
                return node.InnerText;
            return null;
        }

        private TimeSpan GetTimeSpanValue(XmlElement parent, string tagname)
        {
            string val=GetNodeValue(parent,tagname);
            if (val==null)
                throw new XmlException("Missing "+tagname+" element");
            return XmlConvert.ToTimeSpan(val);
        }

        /// <summary>
        /// HasNode checks direct children only, the same scope as GetNodeValue, so a true result
        /// means GetNodeValue will not return null.
        /// </summary>
        private bool HasNode(XmlElement parent, string tagname)
        {
            foreach (XmlNode node in parent.ChildNodes)
                if (node.Name==tagname && node is XmlElement)
                    return true;
            return false;
        }

        /// <summary>
        /// After the base fields, every scheduling field is always written, except ConstraintDate
        /// when it equals MinValue and CalendarId when the activity has no calendar. DateTimes are
        /// written with dateFormat, which drops fractional seconds. TimeSpans are written as
        /// xs:duration, for example eight hours as "PT8H".
        /// </summary>
        protected override void SerializeActivity(XmlElement element, IActivity activity, GanttModelXmlSerializer.Context context)
        {
            base.SerializeActivity (element, activity, context);
            if (activity is SchedulingActivity)
            {
                SchedulingActivity schedact=activity as SchedulingActivity;
                XmlElement el;
                el=element.OwnerDocument.CreateElement(DurationTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.Duration)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(ActualStartTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.ActualStartTime,dateFormat)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(FreeSlackTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.FreeSlack)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(TotalSlackTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.TotalSlack)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(EarlyStartTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.EarlyStart,dateFormat)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(EarlyFinishTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.EarlyFinish,dateFormat)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(LateStartTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.LateStart,dateFormat)));
                element.AppendChild(el);
                
                el=element.OwnerDocument.CreateElement(LateFinishTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.LateFinish,dateFormat)));
                element.AppendChild(el);

                if (schedact.ConstraintDate!=DateTime.MinValue)
                {
                    el=element.OwnerDocument.CreateElement(ConstraintDateTag);
                    el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.ConstraintDate,dateFormat)));
                    element.AppendChild(el);
                }

                el=element.OwnerDocument.CreateElement(ConstraintTypeTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(schedact.Constraint.ToString()));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(CriticalTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.Critical)));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(PriorityTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.Priority)));
                element.AppendChild(el);

                if (schedact.Calendar!=null)
                {
                    el=element.OwnerDocument.CreateElement(CalendarIDTag);
                    // The CalendarId is the calendar's index in the list BeforeSerializing filled.
                    el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(_calendarsToSerialize.IndexOf(schedact.Calendar))));
                    element.AppendChild(el);
                }

                el=element.OwnerDocument.CreateElement(LevelingDelayTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.LevelingDelay)));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(PreleveledStartTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.PreleveledStart,dateFormat)));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(PreleveledEndTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.PreleveledEnd,dateFormat)));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(BaseLineStartTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.BaselineStart,dateFormat)));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(BaseLineEndTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.BaselineEnd,dateFormat)));
                element.AppendChild(el);

                el=element.OwnerDocument.CreateElement(BaseLineDurationTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(schedact.BaselineDuration)));
                element.AppendChild(el);
            }
        }

        /// <summary>
        /// The id attribute is the calendar's list index. A derived calendar also writes the index
        /// of its base. The WeekDays block is always written for base calendars, and for a derived
        /// calendar only when at least one day differs from its default.
        /// </summary>
        private void SerializeCalendar(XmlElement element, WorkCalendar calendar, GanttModelXmlSerializer.Context context)
        {
            XmlElement cal=element.OwnerDocument.CreateElement(CalendarTag);
            cal.SetAttribute(NameAttribute,calendar.CalendarName);
            cal.SetAttribute(IDAttribute,XmlConvert.ToString(_calendarsToSerialize.IndexOf(calendar)));
            cal.SetAttribute(IsBaseCalendarAttribute,XmlConvert.ToString(calendar.IsBaseCalendar));
            if (!calendar.IsBaseCalendar)
                cal.SetAttribute(BaseCalendarIDAttribute,XmlConvert.ToString(_calendarsToSerialize.IndexOf(calendar.BaseCalendar)));
            if (calendar.IsBaseCalendar
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Monday)
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Tuesday)
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Wednesday)
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Thursday)
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Friday)
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Saturday)
                || !calendar.IsDefaultDayOfWeek(DayOfWeek.Sunday))
            {
                XmlElement workingDays=element.OwnerDocument.CreateElement(WeekDaysTag);
                cal.AppendChild(workingDays);
                SerializeDayOfWeek(workingDays,DayOfWeek.Monday,calendar,context);
                SerializeDayOfWeek(workingDays,DayOfWeek.Tuesday,calendar,context);
                SerializeDayOfWeek(workingDays,DayOfWeek.Wednesday,calendar,context);
                SerializeDayOfWeek(workingDays,DayOfWeek.Thursday,calendar,context);
                SerializeDayOfWeek(workingDays,DayOfWeek.Friday,calendar,context);
                SerializeDayOfWeek(workingDays,DayOfWeek.Saturday,calendar,context);
                SerializeDayOfWeek(workingDays,DayOfWeek.Sunday,calendar,context);
            }
            SerializePeriods(cal,calendar,context);
            element.AppendChild(cal);

        }

        /// <summary>
        /// The Calendars block is inserted before the first "resources" element. If there is none,
        /// InsertBefore receives null and appends the block at the end.
        /// </summary>
        private void SerializeCalendars(XmlElement element, GanttModelXmlSerializer.Context context)
        {
            XmlElement cals=element.OwnerDocument.CreateElement(CalendarsTag);
            foreach (WorkCalendar cal in _calendarsToSerialize)
            {
                SerializeCalendar(cals,cal,context);
            }
            XmlNodeList activities=element.GetElementsByTagName("resources");
            element.InsertBefore(cals,activities[0]);
        }

        /// <summary>
        /// Lag is written as an XML double and LagFormat as its enum name, which ConvertToLagFormat
        /// reads back.
        /// </summary>
        protected override void SerializeConstraint(XmlElement element, IConstraint constraint, GanttModelXmlSerializer.Context context)
        {
            base.SerializeConstraint (element, constraint, context);
            if (constraint is SchedulingConstraint)
            {
                SchedulingConstraint cons=constraint as SchedulingConstraint;
                XmlElement el;
                el=element.OwnerDocument.CreateElement(LagTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(cons.Lag)));
                element.AppendChild(el);
                el=element.OwnerDocument.CreateElement(LagFormatTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(cons.LagFormat.ToString()));
                element.AppendChild(el);
            }
        }

        private void SerializeDayOfWeek(XmlElement element, DayOfWeek dow, WorkCalendar calendar, GanttModelXmlSerializer.Context context)
        {
            // A base calendar writes all seven days. A derived calendar writes only days where
            // IsDefaultWorkingDay is false and leaves the others to its base. Only working days
            // carry WorkingTimes.
            if (calendar.IsBaseCalendar || !calendar.IsDefaultWorkingDay(dow))
            {
                XmlElement day=element.OwnerDocument.CreateElement(WeekDayTag);
                day.SetAttribute(DayTypeAttribute,dow.ToString());
                day.SetAttribute(WorkingAttribute,XmlConvert.ToString(calendar.IsWorkingDay(dow)));
                if (calendar.IsWorkingDay(dow))
                    SerializeWorkingTimes(day,calendar.GetWorkingTimes(dow),context);
                element.AppendChild(day);
            }
        }

        /// <summary>
        /// The period is appended before its working times are added; since the node is live, the
        /// children still end up inside it.
        /// </summary>
        private void SerializePeriod(XmlElement element, WorkingPeriod period, GanttModelXmlSerializer.Context context)
        {
            XmlElement pr=element.OwnerDocument.CreateElement(PeriodTag);
            pr.SetAttribute(FromDateAttribute,XmlConvert.ToString(period.StartDate,dateFormat));
            pr.SetAttribute(ToDateAttribute,XmlConvert.ToString(period.EndDate,dateFormat));
            pr.SetAttribute(WorkingAttribute,XmlConvert.ToString(period.IsWorking));
            element.AppendChild(pr);
            if (period.IsWorking)
                SerializeWorkingTimes(pr,period.GetWorkingTimes(),context);
        }

        /// <summary>
        /// The Periods element is omitted entirely when the calendar has no periods.
        /// </summary>
        private void SerializePeriods(XmlElement element, WorkCalendar calendar, GanttModelXmlSerializer.Context context)
        {
            WorkingPeriod[] periods=calendar.GetPeriods();
            if (periods.Length>0)
            {
                XmlElement prs=element.OwnerDocument.CreateElement(PeriodsTag);
                foreach(WorkingPeriod wp in periods)
                {
                    SerializePeriod(prs,wp,context);
                }
                element.AppendChild(prs);
            }
        }

        /// <summary>
        /// The resource type is always written by name. The CalendarId is written only when the
        /// resource has a calendar, using the same list index as SerializeCalendar.
        /// </summary>
        protected override void SerializeResource(XmlElement element, IResource resource, GanttModelXmlSerializer.Context context)
        {
            base.SerializeResource (element, resource, context);
            if (resource is SchedulingResource)
            {
                SchedulingResource res=resource as SchedulingResource;
                XmlElement el;
                el=element.OwnerDocument.CreateElement(TypeTag);
                el.AppendChild(element.OwnerDocument.CreateTextNode(res.Type.ToString()));
                element.AppendChild(el);

                if (res.Calendar!=null)
                {
                    el=element.OwnerDocument.CreateElement(CalendarIDTag);
                    el.AppendChild(element.OwnerDocument.CreateTextNode(XmlConvert.ToString(_calendarsToSerialize.IndexOf(res.Calendar))));
                    element.AppendChild(el);
                }
            }
        }

        /// <summary>
        /// Start and end times are written as xs:duration; for example 13:30 becomes "PT13H30M",
        /// the text DeserializeCalendarContent parses back.
        /// </summary>
        private void SerializeWorkingTime(XmlElement element, WorkingTime time, GanttModelXmlSerializer.Context context)
        {
            XmlElement wt=element.OwnerDocument.CreateElement(WorkingTimeTag);
            wt.SetAttribute(FromTimeAttribute,XmlConvert.ToString(time.StartTime));
            wt.SetAttribute(ToTimeAttribute,XmlConvert.ToString(time.EndTime));
            element.AppendChild(wt);
        }

        private void SerializeWorkingTimes(XmlElement element, WorkingTime[] times, GanttModelXmlSerializer.Context context)
        {
            XmlElement wts=element.OwnerDocument.CreateElement(WorkingTimesTag);
            foreach (WorkingTime wt in times)
            {
                SerializeWorkingTime(wts,wt,context);
            }
            element.AppendChild(wts);
        }

        /// <summary>
        /// Recursion covers the whole child-resource tree, so nested resources' calendars also get
        /// ids.
        /// </summary>
        private void StoreCalendar(SchedulingResource resource)
        {
            StoreCalendar(resource.Calendar);
            foreach (SchedulingResource child in resource.ChildResources)
                StoreCalendar(child);
        }

        /// <summary>
        /// The base chain is stored first, so a base always gets a lower index than a calendar
        /// derived from it. For example, storing D built on B, with B not yet listed, adds B at
        /// index n and D at n+1. A null calendar or the end of the chain stops the recursion.
        /// </summary>
        private void StoreCalendar(WorkCalendar cal)
        {
            if (cal!=null)
            {
                StoreCalendar(cal.BaseCalendar);
                if (!_calendarsToSerialize.Contains(cal))
                    _calendarsToSerialize.Add(cal);
            }
        }

        /// <summary>
        /// Accepts the names DayOfWeek.ToString() gives in SerializeDayOfWeek; any other text
        /// raises XmlException.
        /// </summary>
        private DayOfWeek ToDayOfWeek(string v)
        {
            switch (v)
            {
                case "Monday":
                    return DayOfWeek.Monday;
                case "Tuesday":
                    return DayOfWeek.Tuesday;
                case "Wednesday":
                    return DayOfWeek.Wednesday;
                case "Thursday":
                    return DayOfWeek.Thursday;
                case "Friday":
                    return DayOfWeek.Friday;
                case "Saturday":
                    return DayOfWeek.Saturday;
                case "Sunday":
                    return DayOfWeek.Sunday;
                default:
                    throw new XmlException("bad day of week");
            }

        }

        #endregion

        #region Field Members

        static readonly string ActualStartTag="ActualStartTime";
        static readonly string BaseCalendarIDAttribute="baseCalendarId";
        static readonly string BaseLineDurationTag="BaselineDuration";
        static readonly string BaseLineEndTag="BaselineEnd";
        static readonly string BaseLineStartTag="BaselineStart";
        static readonly string CalendarIDTag="CalendarId";
        static readonly string CalendarsTag="Calendars";
        static readonly string CalendarTag="Calendar";
        static readonly string ConstraintDateTag="ConstraintDate";
        static readonly string ConstraintTypeTag="ConstraintType";
        static readonly string CriticalTag="Critical";
        static readonly string CriticalThresholdTag="CriticalSlackThreshold";
        /// <summary>
        /// All DateTime text is read and written with this pattern, which has no fractional seconds
        /// and no time zone.
        /// </summary>
        static readonly string dateFormat="yyyy-MM-ddTHH:mm:ss";
        static readonly string DaysPerMonthTag="DaysPerMonth";
        static readonly string DayTypeAttribute="dayType";
        static readonly string DurationTag="Duration";
        static readonly string EarlyFinishTag="EarlyFinish";
        static readonly string EarlyStartTag="EarlyStart";
        static readonly string FreeSlackTag="FreeSlack";
        static readonly string FromDateAttribute="fromDate";
        static readonly string FromTimeAttribute="fromTime";
        static readonly string IDAttribute="id";
        static readonly string IsBaseCalendarAttribute="isBaseCalendar";
        static readonly string LagFormatTag="LagFormat";
        static readonly string LagTag="Lag";
        static readonly string LateFinishTag="LateFinish";
        static readonly string LateStartTag="LateStart";
        static readonly string LevelingDelayTag="LevelingDelay";
        static readonly string MinutesPerDayTag="MinutesPerDay";
        static readonly string MinutesPerWeekTag="MinutesPerWeek";
        static readonly string MultipleCriticalPathTag="MultipleCriticalPath";
        static readonly string NameAttribute="name";
        static readonly string PeriodsTag="Periods";
        static readonly string PeriodTag="Period";
        static readonly string PreleveledEndTag="PreleveledEnd";
        static readonly string PreleveledStartTag="PreleveledStart";
        static readonly string PriorityTag="Priority";
        static readonly string StartDateTag="StartDate";
        static readonly string ToDateAttribute="toDate";
        static readonly string TotalSlackTag="TotalSlack";
        static readonly string ToTimeAttribute="toTime";
        static readonly string TypeTag="type";
        static readonly string WeekDaysTag="WeekDays";
        static readonly string WeekDayTag="WeekDay";
        static readonly string WorkingAttribute="working";
        static readonly string WorkingTimesTag="WorkingTimes";
        static readonly string WorkingTimeTag="WorkingTime";


        /// <summary>
        /// List index equals calendar id. It is filled in BeforeSerializing and cleared at the end
        /// of AfterSerializing.
        /// </summary>
        ArrayList _calendarsToSerialize;
        /// <summary>
        /// Maps the int id from the document to the loaded WorkCalendar. It is filled in
        /// BeforeDeserializing and cleared after deserializing.
        /// </summary>
        Hashtable _deserializedCalendars;
        /// <summary>
        /// The earliest activity start seen when the document has no StartDate. DateTime.MaxValue
        /// means none was seen.
        /// </summary>
        DateTime _computedStartDate;
        /// <summary>
        /// When true, DeserializeActivity stops collecting starts and AfterDeserializing leaves the
        /// model start date alone.
        /// </summary>
        bool _startDateSpecified;
        bool _copyPaste;

        #endregion

    }
}
