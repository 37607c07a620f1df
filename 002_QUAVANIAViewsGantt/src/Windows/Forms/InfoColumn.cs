namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;

	using QUAVANIA.Views.Gantt.Data;
	using QUAVANIA.Views.Windows.Forms;

	/// <summary>
	/// Colonne affichant les icônes d'information des activités et des ressources.
	/// </summary>
	public class InfoColumn : ImageTableColumn
	{	
		/// <summary>
		/// These defaults are shared by every instance. The icon setters fall back to them on null,
		/// so the Image properties are never null when no ImageList is used.
		/// </summary>
		static readonly Image DefaultCalendarIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.calendar.gif");
		static readonly Image DefaultColumnIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.info.gif");
		static readonly Image DefaultCompletedIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.completed.gif");
		static readonly Image DefaultConstraintIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.constraint.gif");
		static readonly Image DefaultInfoIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.note.gif");
		static readonly Image DefaultNotAffectedIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.notaffected.gif");
		static readonly Image DefaultViolatedConstraintIcon = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.Data.Images.violated.gif");
		
		Image _calendarIcon = DefaultCalendarIcon;
		string _activityCalendarTooltip;
		int _calendarIconIndex = -1;		
		string _activityCompletedTooltip;						
		Image _completedIcon = DefaultCompletedIcon;
		int _completedIconIndex = -1;		
		string _activityConstraintTooltip;		
		Image _constraintIcon = DefaultConstraintIcon;
		string _constraintViolatedTooltip;
		int _constraintIconIndex = -1;		
		string _infoTooltip;
		Image _infoIcon = DefaultInfoIcon;
		int _infoIconIndex = -1;		
		string _activityNotAffectedTooltip;								
		Image _notAffectedIcon = DefaultNotAffectedIcon;
		int _notAffectedIconIndex = -1;		
		string _resourceNotAffectedTooltip;		
		bool _showCalendarIcon = true;
		bool _showCompletedIcon = true;
		bool _showConstraintIcon = true;
		bool _showInfoIcon = true;
		bool _showNotAffectedIcon = true;
		bool _showViolatedConstraintIcon = true;		
		Image _violatedConstraintIcon = DefaultViolatedConstraintIcon;
		int _violatedConstraintIconIndex = -1;

		/// <summary>
		/// Constructeur par défaut.
		/// </summary>
		public InfoColumn() : base()
		{
			HeaderImage = DefaultColumnIcon;
			// The column is sized to the header icon plus 8 pixels of margin. For example, a
			// 16-pixel icon gives a 24-pixel column.
			Width = DefaultColumnIcon.Width + 8;
			// Tooltips are turned on by default because the icons carry no text of their own.
			// Hovering is the only way to see what an icon means.
			ShowToolTip = true;
		}

		/// <summary>
		/// Obtient la liste des images à afficher pour une activité.
		/// </summary>
		/// <param name="activity">Activité.</param>
		public Image[] TakeActivityImages(IActivity activity)
		{
			// This is the public entry point. It lets callers outside the class hierarchy get the
			// same list that subclasses produce by overriding GetActivityImages.
			return GetActivityImages(activity);
		}

		/// <summary>
		/// Obtient la liste des images à afficher pour une activité.
		/// </summary>
		/// <param name="activity">Activité.</param>
		protected virtual Image[] GetActivityImages(IActivity activity)
		{
			// The order in which icons are added here is the order they appear in the cell:
			// constraint, calendar, completed, violated constraint, not affected, note. Any
			// combination may be empty, in which case an empty array is returned rather than null.
			ArrayList images = new ArrayList();
			if (activity is SchedulingActivity)
			{
				SchedulingActivity schedulingActivity = activity as SchedulingActivity;
				// Only SchedulingActivity has a constraint type. The two "as soon/late as
				// possible" values count as having no date constraint, so every other value shows
				// the icon.
				if (ShowActivityConstraintIcon && schedulingActivity.Constraint != ActivityConstraintType.AsLateAsPossible && 
					schedulingActivity.Constraint != ActivityConstraintType.AsSoonAsPossible)
					images.Add(ActivityConstraintIcon);
				if (ShowActivityCalendarIcon && schedulingActivity.Calendar != null) images.Add(ActivityCalendarIcon);
			}

			// Activities whose WorkComplete is 1 or more count as finished.
			if (ShowCompletedIcon && activity.WorkComplete >= 1) images.Add(CompletedIcon);
			// A violated constraint is not shown when the activity is a SchedulingActivity inside
			// a ProjectSchedulingModel that is set to ignore violations. The violation lookup runs
			// only if the model does not ignore violations and the icon is enabled.
			if (!(activity is SchedulingActivity && activity.GanttModel is ProjectSchedulingModel && (activity.GanttModel as ProjectSchedulingModel).IgnoreConstraintViolated)
				&& ShowViolatedConstraintIcon && GanttModelUtil.GetViolatedConstraints(activity).Length > 0) images.Add(ViolatedConstraintIcon);
			bool notAffected = false;
			// ShowNotAffectedByProperty has three modes. When it is null, the icon depends on
			// ShowNotAffectedIcon and an empty Reservations collection. When it is an empty
			// string, the icon is never shown. Any other value names a property, read only on
			// SimpleActivity, and an empty or null value of that property counts as "not
			// affected". Other activity types never get the icon in that last mode, and
			// ShowNotAffectedIcon is not consulted there.
			if (this.ShowNotAffectedByProperty == null)
				notAffected = (this.ShowNotAffectedIcon && activity.Reservations.Count == 0) || (this.ShowNotAffectedIcon && activity.Duration != TimeSpan.Zero && activity.ChildActivities.Count == 0 && activity.Reservations.Count == 0);
			else if (this.ShowNotAffectedByProperty == string.Empty)
				notAffected = false;
			else if(activity is SimpleActivity)
				notAffected = string.IsNullOrEmpty((activity as SimpleActivity).GetPropertyStringValue(this.ShowNotAffectedByProperty));
			if (notAffected) images.Add(NotAffectedIcon);
			if (ShowInfoIcon)
			{
				string info = activity.Info;
				// A null or empty Info shows no note icon.
				if (info != null && info.Length > 0) images.Add(InfoIcon);
			}
		  
			return (Image[])images.ToArray(typeof(Image));
		}

		/// <summary>
		/// Obtient la valeur de l'infobulle à afficher pour une image associée à une activité affichée dans une cellule.
		/// </summary>
		/// <param name="activity">Activité.</param>
		/// <param name="image">Image affichée dans la cellule.</param>
		string GetActivityToolTip(IActivity activity, Image image)
		{
			// Tooltips are chosen by comparing the hovered image against the current icon
			// properties by reference. The branches are tested in this order, so if two properties
			// return the same Image, the first matching branch decides the text.
			if (image == InfoIcon)
			{
				string info = activity.Info;
				// Long notes are cut so the tooltip stays small. For example, a 100-character note
				// becomes its first 70 characters plus "...", which is 73 characters.
				if (info.Length > 70) info = info.Substring(0, 70) + "...";
				return NoteToolTip + info;
			}
			else if (image == ViolatedConstraintIcon)
			{
				return ConstraintViolatedToolTip;
			}
			else if (image == NotAffectedIcon)
			{
				return ActivityNotAffectedToolTip;
			}
			else if (image == ActivityConstraintIcon)
			{
				// This cast holds because the constraint icon is only added for
				// SchedulingActivity. ActivityConstraintToolTip is a format string where {0}
				// receives the constraint name and {1} the constraint date.
				return String.Format(ActivityConstraintToolTip, SchedulingActivity.GetActivityConstraintTypeDisplayName(((SchedulingActivity)activity).Constraint), ((SchedulingActivity)activity).ConstraintDate.ToShortDateString());
			}
			else if (image == ActivityCalendarIcon)
			{
				// The calendar icon is only added when Calendar is non-null, so CalendarName can
				// be read here. {0} receives the calendar name.
				return String.Format(ActivityCalendarToolTip, ((SchedulingActivity)activity).Calendar.CalendarName);
			}
			else if (image == CompletedIcon)
			{
				// {0} receives the activity end date in short date form.
				return String.Format(CompletedToolTip, activity.EndTime.ToShortDateString());
			}

			// An image that matches no known icon gets no tooltip text.
			return string.Empty;
		}

		/// <summary>
		/// Obtient la liste des images affichées dans la ligne.
		/// </summary>
		/// <param name="rowIndex">Index de la ligne.</param>
		protected override Image[] GetImages(int rowIndex)
		{
			// Rows hold either activities or resources. Anything else gets null, meaning no icons.
			object value = Table.GetValueAt(rowIndex);
			if (value is IActivity)
				return GetActivityImages(value as IActivity);
			if (value is IResource)
				return GetResourceImages(value as IResource);

			return null;
		}

		/// <summary>
		/// Indique si l'élément a des images.
		/// </summary>
		/// <param name="resource">Element à tester.</param>
		public bool HasResourceImages(IResource resource)
		{
			// This uses the same rules as the drawn cell, so it agrees with what the column
			// displays.
			return GetResourceImages(resource).Length > 0;
		}

		/// <summary>
		/// Obtient la liste des images à afficher pour un élément
		/// </summary>
		/// <param name="resource">Ressource</param>
		protected virtual Image[] GetResourceImages(IResource resource)
		{
			ArrayList images = new ArrayList();
			// A resource gets the not-affected icon only when it has no reservations.
			// ShowNotAffectedByProperty plays no part for resources.
			if (ShowNotAffectedIcon && resource.Reservations.Count == 0) images.Add(NotAffectedIcon);
			if (ShowInfoIcon)
			{
				string info = resource.Info;
				if (info != null && info.Length > 0) images.Add(InfoIcon);
			}

			return (Image[])images.ToArray(typeof(Image));
		}

		/// <summary>
		/// Obtient la valeur de l'infobulle à afficher pour une image associée à un élément
		/// affiché dans une cellule.
		/// </summary>
		/// <param name="resource">élément.</param>
		/// <param name="image">Image affichée dans la cellule.</param>
		string GetResourceToolTip(IResource resource, Image image)
		{
			if (image == InfoIcon)
			{
				string info = resource.Info;
				// This uses the same 70-character truncation as for activity notes.
				if (info.Length > 70) info = info.Substring(0, 70) + "...";
				return NoteToolTip + info;
			}
			else if (image == NotAffectedIcon)
			{
				return ResourceNotAffectedToolTip;
			}

			return string.Empty;
		}

		/// <summary>
		/// Obtient la valeur de l'infobulle à afficher pour la valeur.
		/// </summary>
		/// <param name="rowIndex">Index de la ligne.</param>
		/// <param name="p">Position du pointeur de souris liée à la cellule.</param>
		public override string GetToolTipValue(int rowIndex, Point p)
		{
			// Text is returned only when the pointer lies over one of the drawn icons. Empty space
			// in the cell yields an empty string.
			Image image = PointToImage(rowIndex, p);
			if ( image != null )
			{
				object value = Table.GetValueAt(rowIndex);
				return GetToolTipValue(value, image);
			}

			return string.Empty;
		}

		/// <summary>
		/// Obtient la valeur de l'infobulle à afficher pour une image associée à une valeur 
		/// affichée dans une cellule.
		/// </summary>
		/// <param name="value">Valeur de la cellule.</param>
		/// <param name="image">Image affichée dans la cellule.</param>
		protected virtual string GetToolTipValue(object value, Image image)
		{
			// Subclasses can override this to add tooltips for the extra images they return from
			// the image methods.
			if (value is IActivity)
				return GetActivityToolTip(value as IActivity, image);
			if (value is IResource)
				return GetResourceToolTip(value as IResource, image);

			return string.Empty;
		}

		#region Reset and Serialization

		/// <summary>
		/// The Reset and ShouldSerialize methods below are found by name by the Windows Forms
		/// designer. An index of -1 or a null tooltip means "default", so nothing is written to the
		/// designer code for them and Reset puts them back to that state.
		/// </summary>
		void ResetActivityCalendarIconIndex()
		{
			ActivityCalendarIconIndex = -1;
		}

		void ResetActivityCalendarToolTip()
		{
			_activityCalendarTooltip = null;
		}

		void ResetActivityConstraintIconIndex()
		{
			ActivityConstraintIconIndex = -1;
		}

		void ResetActivityConstraintToolTip()
		{
			_activityConstraintTooltip = null;
		}

		void ResetActivityNotAffectedToolTip()
		{
			_activityNotAffectedTooltip = null;
		}

		void ResetCompletedIconIndex()
		{
			CompletedIconIndex = -1;
		}

		void ResetCompletedToolTip()
		{
			_activityCompletedTooltip = null;
		}

		void ResetConstraintViolatedToolTip()
		{
			_constraintViolatedTooltip = null;
		}

		void ResetInfoIconIndex()
		{
			InfoIconIndex = -1;
		}

		void ResetNotAffectedIconIndex()
		{
			NotAffectedIconIndex = -1;
		}

		void ResetNoteToolTip()
		{
			_infoTooltip = null;
		}

		void ResetResourceNotAffectedToolTip()
		{
			_resourceNotAffectedTooltip = null;
		}

		void ResetViolatedConstraintIconIndex()
		{
			ViolatedConstraintIconIndex = -1;
		}

		/// <summary>
		/// Called when rows have changed; invalidates the column or the cells of the activities linked by constraints.
		/// </summary>
		/// <param name="nodes">Changed activities or resources.</param>
		/// <param name="indexes">The indexes of the changed activities or resources.</param>
		/// <param name="property">Changed property.</param>
		protected internal override void RowsChanged(object[] nodes, int[] indexes, string property)
		{
			// With no node list or more than 10 changed nodes, the whole column is invalidated at
			// once instead of walking constraint links cell by cell.
			if(nodes == null || nodes.Length > 10)
			{
				Table.InvalidateColumn(this);
				return;
			}
			else
			{
				foreach(object node in nodes)
				{
					if(node is IActivity)
					{
						IActivity activity = (IActivity)node;
						// A set is used because an activity linked to the changed one in both
						// directions, or through several constraints, should be invalidated only
						// once. Neighbours are refreshed because a change can alter their
						// violated-constraint icon.
						QUAVANIA.Views.Internal.Collections.HashSet activitiesToRefresh = new QUAVANIA.Views.Internal.Collections.HashSet();
						foreach(IConstraint constraint in activity.FromConstraints)
						{
							activitiesToRefresh.Add(constraint.ToActivity);
						}
						foreach(IConstraint constraint in activity.ToConstraints)
						{
							activitiesToRefresh.Add(constraint.FromActivity);
						}
						if(activitiesToRefresh.Count != 0)
						{
							int col = Table.Columns.IndexOf(this);
							foreach(IActivity activityToRefresh in activitiesToRefresh)
							{
								// An activity that is not currently a row of the table returns -1
								// and is skipped.
								int row = Table.IndexOfRow(activityToRefresh);
								if(row != -1)
									Table.InvalidateCell(row, col);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the manager is being asked about the eventual invalidation of a column when an activity has been changed.
		/// </summary>
		/// <param name="property">Changed property.</param>		
		protected internal override bool ShouldInvalidateColumn(string property)
		{
			// Every property change invalidates this column, since almost any activity property
			// can affect one of the icons.
			return true;
		}

		bool ShouldSerializeActivityCalendarIconIndex()
		{
			return _calendarIconIndex != -1;
		}

		bool ShouldSerializeActivityCalendarToolTip()
		{
			return _activityCalendarTooltip != null;
		}

		bool ShouldSerializeActivityConstraintIconIndex()
		{
			return _constraintIconIndex != -1;
		}

		bool ShouldSerializeActivityConstraintToolTip()
		{
			return _activityConstraintTooltip != null;
		}

		bool ShouldSerializeActivityNotAffectedToolTip()
		{
			return _activityNotAffectedTooltip != null;
		}

		bool ShouldSerializeCompletedIconIndex()
		{
			return _completedIconIndex != -1;
		}

		bool ShouldSerializeCompletedToolTip()
		{
			return _activityCompletedTooltip != null;
		}

		bool ShouldSerializeConstraintViolatedToolTip()
		{
			return _constraintViolatedTooltip != null;
		}

		bool ShouldSerializeInfoIconIndex()
		{
			return _infoIconIndex != -1;
		}

		bool ShouldSerializeNotAffectedIconIndex()
		{
			return _notAffectedIconIndex != -1;
		}

		bool ShouldSerializeNoteToolTip()
		{
			return _infoTooltip != null;
		}

		bool ShouldSerializeResourceNotAffectedToolTip()
		{
			return _resourceNotAffectedTooltip != null;
		}

		bool ShouldSerializeViolatedConstraintIconIndex()
		{
			return _violatedConstraintIconIndex != -1;
		}

		/// <summary>
		/// Enables or disables the apparition of the tooltip for a row.
		/// </summary>
		/// <param name="rowIndex">The index of the row into which the point is.</param>
		/// <param name="p">The point for which we want to know if we show the tooltip.</param>
		/// <returns>True if we show, false otherwise.</returns>
		public override bool ShouldShowToolTip(int rowIndex, Point p)
		{
 			// Tooltips are always allowed. GetToolTipValue returns empty text when the pointer is
 			// not over an icon.
 			return true;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Obtient ou définit l'icône associée aux activités qui ont un calendrier. 
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image ActivityCalendarIcon
		{
			get 
			{				
				// An index from the ImageList takes precedence over the Image property only when
				// an ImageList is set and an index other than -1 was stored. Otherwise the Image
				// property value is used.
				if (ImageList != null && _calendarIconIndex != -1 && ActivityCalendarIconIndex >= 0)				
					return ImageList.Images.Count > 0 ? ImageList.Images[ActivityCalendarIconIndex] : _calendarIcon;
				
				return _calendarIcon; 
			}
			set
			{
				// Assigning null restores the built-in icon instead of leaving the cell without an
				// image.
				_calendarIcon = value ?? DefaultCalendarIcon;
				// While the table is initializing, repainting is skipped so that a batch of
				// designer assignments does not redraw the column for each one.
				if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'index dans la liste des images associées aux activités qui ont un calendrier.
		/// </summary>
		[Category("Appearance"), Description("The image displayed to indicate that an activity has a calendar"), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)), Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public int ActivityCalendarIconIndex
		{
			get 
			{
				// Without an ImageList, the index always reads as -1.
				if (ImageList == null) return -1;
				// A stored index beyond the list is reported as the last valid index. For example,
				// index 5 with 3 images reads as 2, and with 0 images it reads as 0.
				if (_calendarIconIndex >= ImageList.Images.Count) return Math.Max(0, ImageList.Images.Count - 1);
				return _calendarIconIndex; 
			}
			set
			{
				// Any negative value is stored as -1, the single "no index" marker tested by
				// ShouldSerialize and by the icon getter.
				if (value < 0) value = -1;
				// Repainting happens only when the value actually changes.
				if (_calendarIconIndex != value)
				{
					_calendarIconIndex = value;					
					if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
				}
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle associée aux activités qui ont un calendrier. 
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used when an activity has a calendar")]
		public string ActivityCalendarToolTip
		{
			get 
			{
				// A null field means the localized default string from the resource manager.
				// Assigning null therefore restores the default text.
				if (_activityCalendarTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ActivityCalendarToolTip);
				return _activityCalendarTooltip;
			}
			set
			{
				_activityCalendarTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit l'icône associée aux activités qui ont une contrainte.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image ActivityConstraintIcon
		{
			get 
			{				
				if (ImageList != null && _constraintIconIndex != -1 && ActivityConstraintIconIndex >= 0)				
					return ImageList.Images.Count > 0 ? ImageList.Images[ActivityConstraintIconIndex] : _constraintIcon;
				
				return _constraintIcon; 
			}
			set
			{
				// Null restores the built-in constraint icon.
				_constraintIcon = value != null ? value : DefaultConstraintIcon;
				if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'index de l'image dans la liste des images associées aux activités qui ont une contrainte.
		/// </summary>
		[Category("Appearance"), Description("The image displayed to indicate that an activity has a constraint"), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)), Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public int ActivityConstraintIconIndex
		{
			get 
			{
				if (ImageList == null) return -1;
				if (_constraintIconIndex >= ImageList.Images.Count) return Math.Max(0, ImageList.Images.Count - 1);
				return _constraintIconIndex; 
			}
			set
			{
				if (value < 0) value = -1;
				if (_constraintIconIndex != value)
				{
					_constraintIconIndex = value;
					if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
				}
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle associée aux activités qui ont une contrainte. 
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used when an activity has a constraint")]
		public string ActivityConstraintToolTip
		{
			get 
			{
				if (_activityConstraintTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ActivityConstraintToolTip);
				return _activityConstraintTooltip;
			}
			set
			{
				_activityConstraintTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle affichée pour les activités sans ressource.
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used when no resource is affected to an activity")]
		public string ActivityNotAffectedToolTip
		{
			get 
			{
				// Null means the localized default text for activities without resources.
				if (_activityNotAffectedTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ActivityNotAffectedIconToolTip);
				return _activityNotAffectedTooltip;
			}
			set
			{
				_activityNotAffectedTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit l'icône associée aux activités qui sont terminées. 
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image CompletedIcon
		{
			get 
			{				
				if (ImageList != null && _completedIconIndex != -1 && CompletedIconIndex >= 0)				
					return ImageList.Images.Count > 0 ? ImageList.Images[CompletedIconIndex] : _completedIcon;
				
				return _completedIcon; 
			}
			set
			{
				_completedIcon = value != null ? value : DefaultCompletedIcon;
				if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'index de l'image associées aux activités qui sont terminées.
		/// </summary>
		[Category("Appearance"), Description("The image displayed to indicate that an activity is completed"), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)), Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public int CompletedIconIndex
		{
			get 
			{
				if (ImageList == null) return -1;
				if (_completedIconIndex >= ImageList.Images.Count) return Math.Max(0, ImageList.Images.Count - 1);
				return _completedIconIndex; 
			}
			set
			{
				if (value < 0) value = -1;
				if (_completedIconIndex != value)
				{
					_completedIconIndex = value;
					if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
				}
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle associée aux activités qui sont terminées. 
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used when an activity is completed")]
		public string CompletedToolTip
		{
			get 
			{
				if (_activityCompletedTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ActivityCompletedToolTip);
				return _activityCompletedTooltip;
			}
			set
			{
				_activityCompletedTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle associée aux contraintes violées. 
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used when a constraint is violated on an activity")]
		public string ConstraintViolatedToolTip
		{
			get 
			{
				// Null means the localized default text for violated constraints.
				if (_constraintViolatedTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ActivityViolatedConstraintIconToolTip);
				return _constraintViolatedTooltip;
			}
			set
			{
				_constraintViolatedTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit l'icône associée aux activités et ressources qui ont le champ Info rempli.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image InfoIcon
		{
			get 
			{				
				if (ImageList != null && _infoIconIndex != -1 && InfoIconIndex >= 0)				
					return ImageList.Images.Count > 0 ? ImageList.Images[InfoIconIndex] : _infoIcon;
				
				return _infoIcon; 
			}
			set
			{
				_infoIcon = value != null ? value : DefaultInfoIcon;
				if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'index de l'image dans la liste des images associées aux activités et ressources qui ont le champ Info rempli.
		/// </summary>
		[Category("Appearance"), Description("The image displayed to indicate that an info has been set on an activity or resource."), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)), Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public int InfoIconIndex
		{
			get 
			{
				if (ImageList == null) return -1;
				if (_infoIconIndex >= ImageList.Images.Count) return Math.Max(0, ImageList.Images.Count - 1);
				return _infoIconIndex; 
			}
			set
			{
				if (value < 0) value = -1;
				if (_infoIconIndex != value)
				{
					_infoIconIndex = value;
					if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
				}
			}
		}

		/// <summary>
		/// Obtient ou définit l'icône associée aux éléments sans réservations. 
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public Image NotAffectedIcon
		{
			get 
			{
				if (ImageList != null && _notAffectedIconIndex != -1 && NotAffectedIconIndex >= 0)				
					return ImageList.Images.Count > 0 ? ImageList.Images[NotAffectedIconIndex] : _notAffectedIcon;
				
				return _notAffectedIcon; 
			}
			set
			{
				_notAffectedIcon = value != null ? value : DefaultNotAffectedIcon;
				if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'index de l'image associée aux éléments sans réservations. 
		/// </summary>
		[Category("Appearance"), Description("The image displayed to indicate that a resource has no reservation."), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)), Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public int NotAffectedIconIndex
		{
			get 
			{
				if (ImageList == null) return -1;
				if (_notAffectedIconIndex >= ImageList.Images.Count) return Math.Max(0, ImageList.Images.Count - 1);
				return _notAffectedIconIndex; 
			}
			set
			{
				if (value < 0) value = -1;
				if (_notAffectedIconIndex != value)
				{
					_notAffectedIconIndex = value;					
					if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
				}
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle affichée pour les activités et ressources avec une note.
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used to display a note on activity or resource")]
		public string NoteToolTip
		{
			get 
			{
				// This text is a prefix that the note itself is appended to, with no separator
				// added here.
				if (_infoTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ResourceInfoIconToolTip);
				return _infoTooltip;
			}
			set
			{
				_infoTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit l'infobulle affichée pour les ressources sans réservation.
		/// </summary>
		[Localizable(true), Category("Behavior"), Browsable(true), Description("The tooltip used when a resource is not affected to any activity.")]
		public string ResourceNotAffectedToolTip
		{
			get 
			{
				// This resource text is separate from the activity one, so the two cases can be
				// worded differently.
				if (_resourceNotAffectedTooltip == null) return GanttResourceManager.GetString(GanttResourceManager.ResourceNotAffectedIconToolTip);
				return _resourceNotAffectedTooltip;
			}
			set
			{
				_resourceNotAffectedTooltip = value;
			}
		}

		/// <summary>
		/// Obtient ou définit si une icône représentant un calendrier pour les activités est affichée.
		/// </summary>
		[Category("Appearance"), Description("Indicates if an image showing that an activity has a calendar should be displayed."), DefaultValue(true)]
		public bool ShowActivityCalendarIcon
		{
			get
			{
				return _showCalendarIcon;
			}
			set
			{
				_showCalendarIcon = value;
				if(Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit si une icône représentant une contrainte pour les activités est affichée.
		/// </summary>
		[Category("Appearance"), Description("Indicates if an image showing that an activity has a constraint should be displayed."), DefaultValue(true)]
		public bool ShowActivityConstraintIcon
		{
			get
			{
				return _showConstraintIcon;
			}
			set
			{
				_showConstraintIcon = value;
				if(Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit si une icône représentant qu'une activité est terminée est affichée.
		/// </summary>
		[Category("Appearance"), Description("Indicates if an image showing that an activity is completed should be displayed."), DefaultValue(true)]
		public bool ShowCompletedIcon
		{
			get
			{
				return _showCompletedIcon;
			}
			set
			{
				_showCompletedIcon = value;
				if(Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit si une icône représentant qu'une activité ou qu'une ressource a une info est affichée.
		/// </summary>
		[Category("Appearance"), Description("Indicates if an image showing that a resource or a reservation has information should be displayed."), DefaultValue(true)]
		public bool ShowInfoIcon
		{
			get
			{
				return _showInfoIcon;
			}
			set
			{
				_showInfoIcon = value;
				if(Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit si une icône représentant qu'un élément n'a pas de réservation est affichée.
		/// </summary>
		[Category("Appearance"), Description("Indicates if an image showing that a resource is not affected to any task should be displayed."), DefaultValue(true)]
		public bool ShowNotAffectedIcon
		{
			get
			{
				return _showNotAffectedIcon;
			}
			set
			{
				_showNotAffectedIcon = value;
				if(Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit si une icône représentant une contrainte violée est affichée.
		/// </summary>
		[Category("Appearance"), Description("Indicates if an image showing violated constraints should be displayed."), DefaultValue(true)]
		public bool ShowViolatedConstraintIcon
		{
			get
			{
				return _showViolatedConstraintIcon;
			}
			set
			{
				_showViolatedConstraintIcon = value;
				if(Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'icône associée aux activités qui ont une contrainte violée.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image ViolatedConstraintIcon
		{
			get 
			{		
				if (ImageList != null && _violatedConstraintIconIndex != -1 && ViolatedConstraintIconIndex >= 0)				
					return ImageList.Images.Count > 0 ? ImageList.Images[ViolatedConstraintIconIndex] : _violatedConstraintIcon;
				
				return _violatedConstraintIcon; 
			}
			set
			{
				_violatedConstraintIcon = value != null ? value : DefaultViolatedConstraintIcon;
				if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
			}
		}

		/// <summary>
		/// Obtient ou définit l'index de l'image à afficher pour les activités ayant une contrainte violée.
		/// </summary>
		[Category("Appearance"), Description("The image displayed to indicate that a constraint is being violated on an activity."), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)), Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public int ViolatedConstraintIconIndex
		{
			get 
			{
				if (ImageList == null) return -1;
				if (_violatedConstraintIconIndex >= ImageList.Images.Count) return Math.Max(0, ImageList.Images.Count - 1);
				return _violatedConstraintIconIndex; 
			}
			set
			{
				if (value < 0) value = -1;
				if (_violatedConstraintIconIndex != value)
				{
					_violatedConstraintIconIndex = value;					
					if (Table != null && !Table.IsInitializing()) Table.InvalidateColumn(this);
				}
			}
		}

		/// <summary>
		/// Obtient ou définit le nom de la propriété utilisée pour déterminer si une activité n'a pas de ressources affectées. Si cette propriété est vide (mais non nulle), il n'y a pas de test effectué.
		/// </summary>
		public string ShowNotAffectedByProperty
		{
			get;
			set;
		}
		#endregion
	}
}
