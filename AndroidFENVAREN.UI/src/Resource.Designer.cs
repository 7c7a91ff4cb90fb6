#pragma warning disable 1591

namespace AndroidFENVAREN.UI
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
		}

		public partial class Array
		{

			// aapt resource value: 0x7f050000
			public const int OverdueCompletionOptions = 2131034112;

			// aapt resource value: 0x7f050001
			public const int overdue_task_options = 2131034113;

			static Array()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Array()
			{
			}
		}

		public partial class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public partial class Color
		{

			// aapt resource value: 0x7f060000
			public const int fenvaren_blue = 2131099648;

			// aapt resource value: 0x7f060001
			public const int fenvaren_blue_dark = 2131099649;

			// aapt resource value: 0x7f060002
			public const int fenvaren_red = 2131099650;

			// aapt resource value: 0x7f060003
			public const int kColorRed = 2131099651;

			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public partial class Drawable
		{

			// aapt resource value: 0x7f020000
			public const int action_about = 2130837504;

			// aapt resource value: 0x7f020001
			public const int background_gradient = 2130837505;

			// aapt resource value: 0x7f020002
			public const int CompletedIcon = 2130837506;

			// aapt resource value: 0x7f020003
			public const int content_attachment = 2130837507;

			// aapt resource value: 0x7f020004
			public const int content_edit = 2130837508;

			// aapt resource value: 0x7f020005
			public const int content_event = 2130837509;

			// aapt resource value: 0x7f020006
			public const int content_new = 2130837510;

			// aapt resource value: 0x7f020007
			public const int content_paste = 2130837511;

			// aapt resource value: 0x7f020008
			public const int content_save = 2130837512;

			// aapt resource value: 0x7f020009
			public const int CriticalIcon = 2130837513;

			// aapt resource value: 0x7f02000a
			public const int device_access_location_found = 2130837514;

			// aapt resource value: 0x7f02000b
			public const int device_access_secure = 2130837515;

			// aapt resource value: 0x7f02000c
			public const int location_place = 2130837516;

			// aapt resource value: 0x7f02000d
			public const int LogbookIconTaskDetail = 2130837517;

			// aapt resource value: 0x7f02000e
			public const int navigation_accept = 2130837518;

			// aapt resource value: 0x7f02000f
			public const int navigation_refresh = 2130837519;

			// aapt resource value: 0x7f020010
			public const int OverdueIcon = 2130837520;

			// aapt resource value: 0x7f020011
			public const int RegulatoryIcon = 2130837521;

			// aapt resource value: 0x7f020012
			public const int social_person = 2130837522;

			// aapt resource value: 0x7f020013
			public const int splash = 2130837523;

			// aapt resource value: 0x7f020014
			public const int FENVAREN_Header_LoginScreen = 2130837524;

			// aapt resource value: 0x7f020015
			public const int FENVARENIcon = 2130837525;

			// aapt resource value: 0x7f020016
			public const int FENVARENNotifyIcon = 2130837526;

			// aapt resource value: 0x7f020017
			public const int Icon_Alert2 = 2130837527;

			// aapt resource value: 0x7f020018
			public const int Icon_Cal = 2130837528;

			// aapt resource value: 0x7f020019
			public const int Icon_Checkmark = 2130837529;

			// aapt resource value: 0x7f02001a
			public const int Icon_Exclamation = 2130837530;

			// aapt resource value: 0x7f02001b
			public const int Icon_Flame = 2130837531;

			// aapt resource value: 0x7f02001c
			public const int Icon_Lock = 2130837532;

			// aapt resource value: 0x7f02001d
			public const int Icon_RedCal = 2130837533;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public partial class Id
		{

			// aapt resource value: 0x7f09001c
			public const int Answer = 2131296284;

			// aapt resource value: 0x7f090026
			public const int AnswerOptions = 2131296294;

			// aapt resource value: 0x7f090000
			public const int BuildingLabel = 2131296256;

			// aapt resource value: 0x7f090001
			public const int BuildingText = 2131296257;

			// aapt resource value: 0x7f09004d
			public const int CompleteTask = 2131296333;

			// aapt resource value: 0x7f090050
			public const int CompleteWorkOrder = 2131296336;

			// aapt resource value: 0x7f09000d
			public const int Count = 2131296269;

			// aapt resource value: 0x7f090045
			public const int Create = 2131296325;

			// aapt resource value: 0x7f090041
			public const int Critical = 2131296321;

			// aapt resource value: 0x7f09000b
			public const int DashboardIcon = 2131296267;

			// aapt resource value: 0x7f09000a
			public const int DashboardList = 2131296266;

			// aapt resource value: 0x7f09004a
			public const int Delete = 2131296330;

			// aapt resource value: 0x7f090006
			public const int DescriptionLabel = 2131296262;

			// aapt resource value: 0x7f090007
			public const int DescriptionText = 2131296263;

			// aapt resource value: 0x7f090030
			public const int DueDate = 2131296304;

			// aapt resource value: 0x7f090049
			public const int Edit = 2131296329;

			// aapt resource value: 0x7f090010
			public const int EditContainer = 2131296272;

			// aapt resource value: 0x7f09001e
			public const int EntryName = 2131296286;

			// aapt resource value: 0x7f09001f
			public const int EntryValue = 2131296287;

			// aapt resource value: 0x7f09004b
			public const int Facility = 2131296331;

			// aapt resource value: 0x7f090024
			public const int ForgotPasswordButton = 2131296292;

			// aapt resource value: 0x7f090018
			public const int HelpLine = 2131296280;

			// aapt resource value: 0x7f090046
			public const int Home = 2131296326;

			// aapt resource value: 0x7f090013
			public const int HoursList = 2131296275;

			// aapt resource value: 0x7f090043
			public const int InProgress = 2131296323;

			// aapt resource value: 0x7f090035
			public const int InstructionView = 2131296309;

			// aapt resource value: 0x7f09004f
			public const int Instructions = 2131296335;

			// aapt resource value: 0x7f090002
			public const int LocationLabel = 2131296258;

			// aapt resource value: 0x7f090008
			public const int LocationName = 2131296264;

			// aapt resource value: 0x7f090003
			public const int LocationText = 2131296259;

			// aapt resource value: 0x7f09001d
			public const int LogCheckBox = 2131296285;

			// aapt resource value: 0x7f090038
			public const int Logbook = 2131296312;

			// aapt resource value: 0x7f090033
			public const int LogbookIconTaskDetail = 2131296307;

			// aapt resource value: 0x7f090023
			public const int LoginButton = 2131296291;

			// aapt resource value: 0x7f090048
			public const int Logout = 2131296328;

			// aapt resource value: 0x7f090032
			public const int LossPreventionIcon = 2131296306;

			// aapt resource value: 0x7f090004
			public const int MakeModelLabel = 2131296260;

			// aapt resource value: 0x7f090005
			public const int MakeModelText = 2131296261;

			// aapt resource value: 0x7f090015
			public const int MaterialsList = 2131296277;

			// aapt resource value: 0x7f090042
			public const int Name = 2131296322;

			// aapt resource value: 0x7f09004e
			public const int Notes = 2131296334;

			// aapt resource value: 0x7f09000f
			public const int NotesEditText = 2131296271;

			// aapt resource value: 0x7f090021
			public const int Password = 2131296289;

			// aapt resource value: 0x7f090027
			public const int ProcedureText = 2131296295;

			// aapt resource value: 0x7f09001b
			public const int Question = 2131296283;

			// aapt resource value: 0x7f090025
			public const int QuestionText = 2131296293;

			// aapt resource value: 0x7f09003b
			public const int RadioMonthly = 2131296315;

			// aapt resource value: 0x7f09003a
			public const int RadioWeekly = 2131296314;

			// aapt resource value: 0x7f090031
			public const int RegulatoryIcon = 2131296305;

			// aapt resource value: 0x7f090022
			public const int RememberMe = 2131296290;

			// aapt resource value: 0x7f09001a
			public const int ResetButton = 2131296282;

			// aapt resource value: 0x7f090017
			public const int ResetPasswordInstructions = 2131296279;

			// aapt resource value: 0x7f090044
			public const int Save = 2131296324;

			// aapt resource value: 0x7f090028
			public const int Separator = 2131296296;

			// aapt resource value: 0x7f090020
			public const int Server = 2131296288;

			// aapt resource value: 0x7f090047
			public const int Support = 2131296327;

			// aapt resource value: 0x7f09002c
			public const int SupportEmail = 2131296300;

			// aapt resource value: 0x7f09002e
			public const int SupportFax = 2131296302;

			// aapt resource value: 0x7f09002a
			public const int SupportLabel = 2131296298;

			// aapt resource value: 0x7f09002b
			public const int SupportName = 2131296299;

			// aapt resource value: 0x7f09002d
			public const int SupportPhone = 2131296301;

			// aapt resource value: 0x7f09004c
			public const int Sync = 2131296332;

			// aapt resource value: 0x7f090037
			public const int TaskDueDate = 2131296311;

			// aapt resource value: 0x7f090039
			public const int TaskFilterGroup = 2131296313;

			// aapt resource value: 0x7f09003c
			public const int TaskList = 2131296316;

			// aapt resource value: 0x7f09002f
			public const int TaskName = 2131296303;

			// aapt resource value: 0x7f090036
			public const int TaskTitle = 2131296310;

			// aapt resource value: 0x7f09003e
			public const int Text1 = 2131296318;

			// aapt resource value: 0x7f09003f
			public const int Text2 = 2131296319;

			// aapt resource value: 0x7f090034
			public const int TextInput = 2131296308;

			// aapt resource value: 0x7f09000e
			public const int TheDatePicker = 2131296270;

			// aapt resource value: 0x7f090016
			public const int TheList = 2131296278;

			// aapt resource value: 0x7f09000c
			public const int Title = 2131296268;

			// aapt resource value: 0x7f090009
			public const int TodaysDate = 2131296265;

			// aapt resource value: 0x7f090019
			public const int Username = 2131296281;

			// aapt resource value: 0x7f090029
			public const int VersionNumber = 2131296297;

			// aapt resource value: 0x7f09003d
			public const int WorkOrderDetails = 2131296317;

			// aapt resource value: 0x7f090012
			public const int WorkOrderHoursTotal = 2131296274;

			// aapt resource value: 0x7f090040
			public const int WorkOrderList = 2131296320;

			// aapt resource value: 0x7f090014
			public const int WorkOrderMaterialsTotal = 2131296276;

			// aapt resource value: 0x7f090011
			public const int WorkOrderTitle = 2131296273;

			// aapt resource value: 0x7f090051
			public const int CancelWorkOrderMenuItem = 2131296337;

			// aapt resource value: 0x7f090052
			public const int DashboardDate = 2131296338;

			// aapt resource value: 0x7f090053
			public const int DashboardItems = 2131296339;

			// aapt resource value: 0x7f090054
			public const int DashboardMenuEdit = 2131296340;

			// aapt resource value: 0x7f090055
			public const int DashboardMenuLogout = 2131296341;

			// aapt resource value: 0x7f090056
			public const int DashboardMenuSupport = 2131296342;

			// aapt resource value: 0x7f090057
			public const int DashboardMenuSync = 2131296343;

			// aapt resource value: 0x7f090058
			public const int DashboardMenuWorkspace = 2131296344;

			// aapt resource value: 0x7f090059
			public const int DashboardTitle = 2131296345;

			// aapt resource value: 0x7f09005a
			public const int FacilityListView = 2131296346;

			// aapt resource value: 0x7f09005b
			public const int FinishWorkOrderMenuItem = 2131296347;

			// aapt resource value: 0x7f09005c
			public const int HelpMenuItem = 2131296348;

			// aapt resource value: 0x7f09005d
			public const int LogoutMenuItem = 2131296349;

			// aapt resource value: 0x7f09005e
			public const int PriorityChangeReasonDialog_LogbookLabel = 2131296350;

			// aapt resource value: 0x7f09005f
			public const int Priority_Change_Reason = 2131296351;

			// aapt resource value: 0x7f090060
			public const int SyncMenuItem = 2131296352;

			// aapt resource value: 0x7f090061
			public const int TaskInstanceFragmentContainer = 2131296353;

			// aapt resource value: 0x7f090062
			public const int answer = 2131296354;

			// aapt resource value: 0x7f090063
			public const int answerInput = 2131296355;

			// aapt resource value: 0x7f090064
			public const int answerPrefix = 2131296356;

			// aapt resource value: 0x7f090065
			public const int asset_list_item_building = 2131296357;

			// aapt resource value: 0x7f090066
			public const int asset_list_item_description = 2131296358;

			// aapt resource value: 0x7f090067
			public const int asset_list_item_location = 2131296359;

			// aapt resource value: 0x7f090068
			public const int asset_list_item_secondary_description = 2131296360;

			// aapt resource value: 0x7f090069
			public const int content_frame = 2131296361;

			// aapt resource value: 0x7f09006a
			public const int createWorkOrderMenuItem = 2131296362;

			// aapt resource value: 0x7f09006b
			public const int dashboardMenuItem = 2131296363;

			// aapt resource value: 0x7f09006c
			public const int dashboard_list_item_count = 2131296364;

			// aapt resource value: 0x7f09006d
			public const int dashboard_list_item_icon = 2131296365;

			// aapt resource value: 0x7f09006e
			public const int dashboard_list_item_title = 2131296366;

			// aapt resource value: 0x7f09006f
			public const int datePicker = 2131296367;

			// aapt resource value: 0x7f090070
			public const int edit = 2131296368;

			// aapt resource value: 0x7f090071
			public const int fragment_container = 2131296369;

			// aapt resource value: 0x7f090072
			public const int helpMenuItem = 2131296370;

			// aapt resource value: 0x7f090073
			public const int inputUsername = 2131296371;

			// aapt resource value: 0x7f090074
			public const int listView = 2131296372;

			// aapt resource value: 0x7f090075
			public const int logMarker = 2131296373;

			// aapt resource value: 0x7f090076
			public const int logoutMenuItem = 2131296374;

			// aapt resource value: 0x7f090077
			public const int lstTaskList = 2131296375;

			// aapt resource value: 0x7f090078
			public const int mnuCompleteTask = 2131296376;

			// aapt resource value: 0x7f090079
			public const int mnuCompleteWO = 2131296377;

			// aapt resource value: 0x7f09007a
			public const int mnuDashboard = 2131296378;

			// aapt resource value: 0x7f09007b
			public const int mnuEditWO = 2131296379;

			// aapt resource value: 0x7f09007c
			public const int mnuLogout = 2131296380;

			// aapt resource value: 0x7f09007d
			public const int mnuSelectFacility = 2131296381;

			// aapt resource value: 0x7f09007e
			public const int mnuSupport = 2131296382;

			// aapt resource value: 0x7f09007f
			public const int mnuSync = 2131296383;

			// aapt resource value: 0x7f090080
			public const int mnuTaskInstructions = 2131296384;

			// aapt resource value: 0x7f090081
			public const int mnuTaskNotes = 2131296385;

			// aapt resource value: 0x7f090082
			public const int priorityMarker = 2131296386;

			// aapt resource value: 0x7f090083
			public const int questionLabel = 2131296387;

			// aapt resource value: 0x7f090084
			public const int remove = 2131296388;

			// aapt resource value: 0x7f090085
			public const int requirementMarker = 2131296389;

			// aapt resource value: 0x7f090086
			public const int resetPasswordButton = 2131296390;

			// aapt resource value: 0x7f090087
			public const int syncMenuItem = 2131296391;

			// aapt resource value: 0x7f090088
			public const int taskFilterGroupAnnualButton = 2131296392;

			// aapt resource value: 0x7f090089
			public const int taskFilterGroupWeeklyButton = 2131296393;

			// aapt resource value: 0x7f09008a
			public const int task_description = 2131296394;

			// aapt resource value: 0x7f09008b
			public const int task_detail_list_item_key = 2131296395;

			// aapt resource value: 0x7f09008c
			public const int task_detail_list_item_value = 2131296396;

			// aapt resource value: 0x7f09008d
			public const int task_due_date = 2131296397;

			// aapt resource value: 0x7f09008e
			public const int task_loss_prevention_image = 2131296398;

			// aapt resource value: 0x7f09008f
			public const int task_reg_req_image = 2131296399;

			// aapt resource value: 0x7f090090
			public const int task_wo_reference_image = 2131296400;

			// aapt resource value: 0x7f090091
			public const int txtTaskDescription = 2131296401;

			// aapt resource value: 0x7f090092
			public const int txtTaskDueDate = 2131296402;

			// aapt resource value: 0x7f090093
			public const int txtTitle = 2131296403;

			// aapt resource value: 0x7f090094
			public const int viewWorkOrderListView = 2131296404;

			// aapt resource value: 0x7f090095
			public const int woDetailsLayout = 2131296405;

			// aapt resource value: 0x7f090096
			public const int workorder_edit_list_item_title = 2131296406;

			// aapt resource value: 0x7f090097
			public const int workorder_edit_list_item_value = 2131296407;

			// aapt resource value: 0x7f090098
			public const int workorder_edit_list_item_value_checkbox = 2131296408;

			// aapt resource value: 0x7f090099
			public const int workorder_level_label = 2131296409;

			// aapt resource value: 0x7f09009a
			public const int workorder_logbook_answer = 2131296410;

			// aapt resource value: 0x7f09009b
			public const int workorder_logbook_question = 2131296411;

			// aapt resource value: 0x7f09009c
			public const int workorder_status = 2131296412;

			// aapt resource value: 0x7f09009d
			public const int workorder_title = 2131296413;

			// aapt resource value: 0x7f09009e
			public const int wvInstructions = 2131296414;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public partial class Layout
		{

			// aapt resource value: 0x7f030000
			public const int AssetListItem = 2130903040;

			// aapt resource value: 0x7f030001
			public const int Dashboard = 2130903041;

			// aapt resource value: 0x7f030002
			public const int DashboardListItem = 2130903042;

			// aapt resource value: 0x7f030003
			public const int DatePickerDialog = 2130903043;

			// aapt resource value: 0x7f030004
			public const int EditNotes = 2130903044;

			// aapt resource value: 0x7f030005
			public const int EditWorkOrder = 2130903045;

			// aapt resource value: 0x7f030006
			public const int EditWorkOrderHours = 2130903046;

			// aapt resource value: 0x7f030007
			public const int EditWorkOrderMaterials = 2130903047;

			// aapt resource value: 0x7f030008
			public const int FacilitySelect = 2130903048;

			// aapt resource value: 0x7f030009
			public const int ForgotPassword = 2130903049;

			// aapt resource value: 0x7f03000a
			public const int LogbookItem = 2130903050;

			// aapt resource value: 0x7f03000b
			public const int LogbookTableItem = 2130903051;

			// aapt resource value: 0x7f03000c
			public const int LogbookTableItemEntry = 2130903052;

			// aapt resource value: 0x7f03000d
			public const int Login = 2130903053;

			// aapt resource value: 0x7f03000e
			public const int MultipleChoiceDialog = 2130903054;

			// aapt resource value: 0x7f03000f
			public const int ProcedureListItem = 2130903055;

			// aapt resource value: 0x7f030010
			public const int Separator = 2130903056;

			// aapt resource value: 0x7f030011
			public const int Splash = 2130903057;

			// aapt resource value: 0x7f030012
			public const int Support = 2130903058;

			// aapt resource value: 0x7f030013
			public const int TaskListItem = 2130903059;

			// aapt resource value: 0x7f030014
			public const int TextInputDialog = 2130903060;

			// aapt resource value: 0x7f030015
			public const int ViewInstructions = 2130903061;

			// aapt resource value: 0x7f030016
			public const int ViewTask = 2130903062;

			// aapt resource value: 0x7f030017
			public const int ViewTasks = 2130903063;

			// aapt resource value: 0x7f030018
			public const int ViewWorkOrder = 2130903064;

			// aapt resource value: 0x7f030019
			public const int ViewWorkOrderDetailItem = 2130903065;

			// aapt resource value: 0x7f03001a
			public const int ViewWorkOrders = 2130903066;

			// aapt resource value: 0x7f03001b
			public const int WorkOrderListItem = 2130903067;

			// aapt resource value: 0x7f03001c
			public const int AlertDialog_Multiple_Choice = 2130903068;

			// aapt resource value: 0x7f03001d
			public const int AlertDialog_Text_Input = 2130903069;

			// aapt resource value: 0x7f03001e
			public const int DatePickerDialogFragment = 2130903070;

			// aapt resource value: 0x7f03001f
			public const int EditWorkOrderContainer = 2130903071;

			// aapt resource value: 0x7f030020
			public const int ForgotPasswordLayout = 2130903072;

			// aapt resource value: 0x7f030021
			public const int PriorityChangeReasonDialog = 2130903073;

			// aapt resource value: 0x7f030022
			public const int StringEditDialogFragment = 2130903074;

			// aapt resource value: 0x7f030023
			public const int adapter_header_list_item = 2130903075;

			// aapt resource value: 0x7f030024
			public const int asset_list_item = 2130903076;

			// aapt resource value: 0x7f030025
			public const int dashboard_list_item = 2130903077;

			// aapt resource value: 0x7f030026
			public const int edit_workorder_item = 2130903078;

			// aapt resource value: 0x7f030027
			public const int procedure_list_item = 2130903079;

			// aapt resource value: 0x7f030028
			public const int task_detail_list_item = 2130903080;

			// aapt resource value: 0x7f030029
			public const int task_list_item = 2130903081;

			// aapt resource value: 0x7f03002a
			public const int workorder_list_item = 2130903082;

			// aapt resource value: 0x7f03002b
			public const int workorder_logbook_item = 2130903083;

			// aapt resource value: 0x7f03002c
			public const int workorder_logbook_item_part = 2130903084;

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public partial class Menu
		{

			// aapt resource value: 0x7f080000
			public const int EditNotes = 2131230720;

			// aapt resource value: 0x7f080001
			public const int EditWorkOrder = 2131230721;

			// aapt resource value: 0x7f080002
			public const int LogbookTableContext = 2131230722;

			// aapt resource value: 0x7f080003
			public const int Main = 2131230723;

			// aapt resource value: 0x7f080004
			public const int Task = 2131230724;

			// aapt resource value: 0x7f080005
			public const int WorkOrder = 2131230725;

			// aapt resource value: 0x7f080006
			public const int DashboardMenu = 2131230726;

			// aapt resource value: 0x7f080007
			public const int EditRemove = 2131230727;

			// aapt resource value: 0x7f080008
			public const int EditWorkOrderOptionsMenu = 2131230728;

			// aapt resource value: 0x7f080009
			public const int ViewTaskMenu = 2131230729;

			// aapt resource value: 0x7f08000a
			public const int ViewTasksMenu = 2131230730;

			// aapt resource value: 0x7f08000b
			public const int ViewWorkOrderMenu = 2131230731;

			// aapt resource value: 0x7f08000c
			public const int options_menu = 2131230732;

			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Menu()
			{
			}
		}

		public partial class String
		{

			// aapt resource value: 0x7f040001
			public const int AddHours = 2130968577;

			// aapt resource value: 0x7f040002
			public const int AddMaterial = 2130968578;

			// aapt resource value: 0x7f040003
			public const int AddNewRecord = 2130968579;

			// aapt resource value: 0x7f040004
			public const int AddWorkOrder = 2130968580;

			// aapt resource value: 0x7f040005
			public const int AdditionalDetails = 2130968581;

			// aapt resource value: 0x7f040006
			public const int ApplicationName = 2130968582;

			// aapt resource value: 0x7f040007
			public const int AssignedTo = 2130968583;

			// aapt resource value: 0x7f040008
			public const int AssignedToOtherPrompt = 2130968584;

			// aapt resource value: 0x7f040009
			public const int AssignedWorkOrder = 2130968585;

			// aapt resource value: 0x7f04000a
			public const int AssignedWorkOrderDetail = 2130968586;

			// aapt resource value: 0x7f04000c
			public const int Building = 2130968588;

			// aapt resource value: 0x7f04000b
			public const int BuildingAndLocationInfo = 2130968587;

			// aapt resource value: 0x7f04000e
			public const int BuildingSelection = 2130968590;

			// aapt resource value: 0x7f04000d
			public const int Buildings = 2130968589;

			// aapt resource value: 0x7f04000f
			public const int By = 2130968591;

			// aapt resource value: 0x7f040011
			public const int Cancel = 2130968593;

			// aapt resource value: 0x7f040013
			public const int CannontCompleteTaskWithNoNotes = 2130968595;

			// aapt resource value: 0x7f040012
			public const int CannotCompleteTask = 2130968594;

			// aapt resource value: 0x7f040014
			public const int CannotCompleteTaskIncompleteLog = 2130968596;

			// aapt resource value: 0x7f040015
			public const int CannotCompleteTaskPriorSchedule = 2130968597;

			// aapt resource value: 0x7f04001a
			public const int CannotSaveNotesRequired = 2130968602;

			// aapt resource value: 0x7f040016
			public const int CannotSaveTask = 2130968598;

			// aapt resource value: 0x7f040017
			public const int CannotSaveTaskDescription = 2130968599;

			// aapt resource value: 0x7f040018
			public const int CannotSaveWorkOrder = 2130968600;

			// aapt resource value: 0x7f040019
			public const int CannotSaveWorkOrderDescription = 2130968601;

			// aapt resource value: 0x7f04001b
			public const int Category = 2130968603;

			// aapt resource value: 0x7f040010
			public const int CategoryOtherPrompt = 2130968592;

			// aapt resource value: 0x7f04001c
			public const int Comments = 2130968604;

			// aapt resource value: 0x7f04001e
			public const int CompleteTask = 2130968606;

			// aapt resource value: 0x7f04001f
			public const int CompleteTaskConfirmation = 2130968607;

			// aapt resource value: 0x7f040020
			public const int CompleteWorkOrder = 2130968608;

			// aapt resource value: 0x7f040021
			public const int CompleteWorkOrderConfirmation = 2130968609;

			// aapt resource value: 0x7f04001d
			public const int Completed = 2130968605;

			// aapt resource value: 0x7f040022
			public const int ConfirmAbandonNewWorkOrder = 2130968610;

			// aapt resource value: 0x7f040023
			public const int Continue = 2130968611;

			// aapt resource value: 0x7f040024
			public const int Cost = 2130968612;

			// aapt resource value: 0x7f040025
			public const int CouldNotCreateWorkOrder = 2130968613;

			// aapt resource value: 0x7f040026
			public const int CouldNotCreateWorkOrderNoRoom = 2130968614;

			// aapt resource value: 0x7f040027
			public const int CouldNotCreateWorkOrderNoTitle = 2130968615;

			// aapt resource value: 0x7f040028
			public const int CreateWorkOrder = 2130968616;

			// aapt resource value: 0x7f040029
			public const int CreateWorkOrderNoOfflineID = 2130968617;

			// aapt resource value: 0x7f04002a
			public const int Critical = 2130968618;

			// aapt resource value: 0x7f04002b
			public const int CriticalWithColon = 2130968619;

			// aapt resource value: 0x7f04002c
			public const int DashboardDateText = 2130968620;

			// aapt resource value: 0x7f04002d
			public const int DataUpdateApplied = 2130968621;

			// aapt resource value: 0x7f04002e
			public const int Delete = 2130968622;

			// aapt resource value: 0x7f04002f
			public const int Description = 2130968623;

			// aapt resource value: 0x7f040034
			public const int DisconnectedCreateWorkOrder = 2130968628;

			// aapt resource value: 0x7f040033
			public const int DisconnectedFacilitySelect = 2130968627;

			// aapt resource value: 0x7f040031
			public const int DisconnectedLogin = 2130968625;

			// aapt resource value: 0x7f040030
			public const int DisconnectedLogout = 2130968624;

			// aapt resource value: 0x7f040032
			public const int DisconnectedSync = 2130968626;

			// aapt resource value: 0x7f040035
			public const int DoneLate = 2130968629;

			// aapt resource value: 0x7f040036
			public const int Due = 2130968630;

			// aapt resource value: 0x7f040037
			public const int DueDate = 2130968631;

			// aapt resource value: 0x7f040038
			public const int Edit = 2130968632;

			// aapt resource value: 0x7f040039
			public const int Error = 2130968633;

			// aapt resource value: 0x7f04003a
			public const int ErrorLoading = 2130968634;

			// aapt resource value: 0x7f04003c
			public const int Facility = 2130968636;

			// aapt resource value: 0x7f04003b
			public const int FacilityLoadError = 2130968635;

			// aapt resource value: 0x7f04003d
			public const int FacilitySelectTitle = 2130968637;

			// aapt resource value: 0x7f04003e
			public const int For = 2130968638;

			// aapt resource value: 0x7f04003f
			public const int ForgotPassword = 2130968639;

			// aapt resource value: 0x7f040040
			public const int Home = 2130968640;

			// aapt resource value: 0x7f040041
			public const int Hours = 2130968641;

			// aapt resource value: 0x7f040042
			public const int HoursSpent = 2130968642;

			// aapt resource value: 0x7f040045
			public const int InProgress = 2130968645;

			// aapt resource value: 0x7f040043
			public const int InitiatedBy = 2130968643;

			// aapt resource value: 0x7f040044
			public const int Instructions = 2130968644;

			// aapt resource value: 0x7f040046
			public const int InvalidEntry = 2130968646;

			// aapt resource value: 0x7f040047
			public const int InvalidEntryDescription = 2130968647;

			// aapt resource value: 0x7f040048
			public const int InvalidTask = 2130968648;

			// aapt resource value: 0x7f040049
			public const int InvalidTaskDescription = 2130968649;

			// aapt resource value: 0x7f04004a
			public const int InvalidWorkOrder = 2130968650;

			// aapt resource value: 0x7f04004b
			public const int InvalidWorkOrderDescription = 2130968651;

			// aapt resource value: 0x7f04004c
			public const int Loading = 2130968652;

			// aapt resource value: 0x7f04004d
			public const int LoadingData = 2130968653;

			// aapt resource value: 0x7f04004e
			public const int Location = 2130968654;

			// aapt resource value: 0x7f04004f
			public const int Logbook = 2130968655;

			// aapt resource value: 0x7f040051
			public const int LoggingIn = 2130968657;

			// aapt resource value: 0x7f040052
			public const int LoggingInAgain = 2130968658;

			// aapt resource value: 0x7f040054
			public const int LoggingInCannotConnect = 2130968660;

			// aapt resource value: 0x7f040053
			public const int LoggingOut = 2130968659;

			// aapt resource value: 0x7f040050
			public const int Login = 2130968656;

			// aapt resource value: 0x7f040055
			public const int Logout = 2130968661;

			// aapt resource value: 0x7f040056
			public const int LogoutConfirmation = 2130968662;

			// aapt resource value: 0x7f040057
			public const int LogoutError = 2130968663;

			// aapt resource value: 0x7f040058
			public const int MakeModel = 2130968664;

			// aapt resource value: 0x7f040059
			public const int Materials = 2130968665;

			// aapt resource value: 0x7f04005a
			public const int Minutes = 2130968666;

			// aapt resource value: 0x7f04005b
			public const int ModifyWorkOrder = 2130968667;

			// aapt resource value: 0x7f04005c
			public const int Monthly = 2130968668;

			// aapt resource value: 0x7f04005d
			public const int NewWorkOrder = 2130968669;

			// aapt resource value: 0x7f04005e
			public const int No = 2130968670;

			// aapt resource value: 0x7f040060
			public const int NoLocationDescription = 2130968672;

			// aapt resource value: 0x7f04005f
			public const int NoLocationText = 2130968671;

			// aapt resource value: 0x7f040061
			public const int Notes = 2130968673;

			// aapt resource value: 0x7f040062
			public const int OK = 2130968674;

			// aapt resource value: 0x7f040063
			public const int OpenDate = 2130968675;

			// aapt resource value: 0x7f040064
			public const int Overdue = 2130968676;

			// aapt resource value: 0x7f040065
			public const int Password = 2130968677;

			// aapt resource value: 0x7f040066
			public const int PasswordReset = 2130968678;

			// aapt resource value: 0x7f040067
			public const int PasswordResetDescription = 2130968679;

			// aapt resource value: 0x7f040069
			public const int PleaseEnterAPassword = 2130968681;

			// aapt resource value: 0x7f040068
			public const int PleaseEnterAUsername = 2130968680;

			// aapt resource value: 0x7f04006a
			public const int Priority = 2130968682;

			// aapt resource value: 0x7f04006b
			public const int PriorityChangePrompt = 2130968683;

			// aapt resource value: 0x7f04006c
			public const int PriorityChangeRequired = 2130968684;

			// aapt resource value: 0x7f04006d
			public const int Procedures = 2130968685;

			// aapt resource value: 0x7f04006e
			public const int ReferenceNr = 2130968686;

			// aapt resource value: 0x7f04006f
			public const int RegulatoryRequirement = 2130968687;

			// aapt resource value: 0x7f040070
			public const int RememberMe = 2130968688;

			// aapt resource value: 0x7f040071
			public const int ResetPasswordInstructions = 2130968689;

			// aapt resource value: 0x7f040072
			public const int RoomArea = 2130968690;

			// aapt resource value: 0x7f040073
			public const int Save = 2130968691;

			// aapt resource value: 0x7f040074
			public const int SaveConnectionDown = 2130968692;

			// aapt resource value: 0x7f040075
			public const int SaveException = 2130968693;

			// aapt resource value: 0x7f040076
			public const int Saving = 2130968694;

			// aapt resource value: 0x7f040077
			public const int SavingData = 2130968695;

			// aapt resource value: 0x7f040078
			public const int ScheduledTasks = 2130968696;

			// aapt resource value: 0x7f040079
			public const int SelectPerson = 2130968697;

			// aapt resource value: 0x7f04007a
			public const int Server = 2130968698;

			// aapt resource value: 0x7f04007b
			public const int SessionExpired = 2130968699;

			// aapt resource value: 0x7f04007c
			public const int SessionExpiredDescription = 2130968700;

			// aapt resource value: 0x7f04007d
			public const int Set = 2130968701;

			// aapt resource value: 0x7f04007e
			public const int SetDate = 2130968702;

			// aapt resource value: 0x7f04007f
			public const int SetTime = 2130968703;

			// aapt resource value: 0x7f040080
			public const int Skipped = 2130968704;

			// aapt resource value: 0x7f040081
			public const int Status = 2130968705;

			// aapt resource value: 0x7f040082
			public const int Support = 2130968706;

			// aapt resource value: 0x7f040000
			public const int SupportFax = 2130968576;

			// aapt resource value: 0x7f040083
			public const int SupportLabel = 2130968707;

			// aapt resource value: 0x7f040084
			public const int SupportPrompt = 2130968708;

			// aapt resource value: 0x7f040085
			public const int Sync = 2130968709;

			// aapt resource value: 0x7f040086
			public const int SyncConfirmation = 2130968710;

			// aapt resource value: 0x7f040087
			public const int SyncLastAt = 2130968711;

			// aapt resource value: 0x7f040088
			public const int Title = 2130968712;

			// aapt resource value: 0x7f040089
			public const int UnknownException = 2130968713;

			// aapt resource value: 0x7f04008a
			public const int Username = 2130968714;

			// aapt resource value: 0x7f04008b
			public const int Weekly = 2130968715;

			// aapt resource value: 0x7f04008e
			public const int WorkOrderDetail = 2130968718;

			// aapt resource value: 0x7f04008c
			public const int WorkOrderNr = 2130968716;

			// aapt resource value: 0x7f04008d
			public const int WorkOrders = 2130968717;

			// aapt resource value: 0x7f04008f
			public const int Yes = 2130968719;

			// aapt resource value: 0x7f040090
			public const int Annual = 2130968720;

			// aapt resource value: 0x7f040091
			public const int Apply = 2130968721;

			// aapt resource value: 0x7f040092
			public const int CannotCompletePartialTaskMessage = 2130968722;

			// aapt resource value: 0x7f040093
			public const int CannotCompleteTaskMessage = 2130968723;

			// aapt resource value: 0x7f040094
			public const int Company = 2130968724;

			// aapt resource value: 0x7f040095
			public const int CompositionErrorMessage = 2130968725;

			// aapt resource value: 0x7f040096
			public const int Confirm = 2130968726;

			// aapt resource value: 0x7f040097
			public const int ConfirmCancelEditWorkOrderText = 2130968727;

			// aapt resource value: 0x7f040098
			public const int ContextUpdateDetected = 2130968728;

			// aapt resource value: 0x7f040099
			public const int CreateWorkOrder_Offline_Text = 2130968729;

			// aapt resource value: 0x7f04009a
			public const int CreateWorkOrder_Offline_Title = 2130968730;

			// aapt resource value: 0x7f04009b
			public const int DashboardTitle = 2130968731;

			// aapt resource value: 0x7f04009c
			public const int DependentInstancesIncompleteText = 2130968732;

			// aapt resource value: 0x7f04009d
			public const int DiscardText = 2130968733;

			// aapt resource value: 0x7f04009e
			public const int DueLabelText = 2130968734;

			// aapt resource value: 0x7f04009f
			public const int ErrorLoadingTaskText = 2130968735;

			// aapt resource value: 0x7f0400a0
			public const int ErrorSelectFacilityNoConnectionMessage = 2130968736;

			// aapt resource value: 0x7f0400a1
			public const int ErrorSelectFacilityNoConnectionTitle = 2130968737;

			// aapt resource value: 0x7f0400a2
			public const int ErrorSettingValueText = 2130968738;

			// aapt resource value: 0x7f0400a3
			public const int ErrorSettingValueTitle = 2130968739;

			// aapt resource value: 0x7f0400a4
			public const int Facility_cache_updated = 2130968740;

			// aapt resource value: 0x7f0400a5
			public const int GeneralErrorTitle = 2130968741;

			// aapt resource value: 0x7f0400a6
			public const int HoursPersonOtherQuestion = 2130968742;

			// aapt resource value: 0x7f0400a7
			public const int IncompleteFormTitle = 2130968743;

			// aapt resource value: 0x7f0400a8
			public const int LocationsLoadError = 2130968744;

			// aapt resource value: 0x7f0400a9
			public const int MakeSureYouAreParsingCorrectServerUri = 2130968745;

			// aapt resource value: 0x7f0400aa
			public const int MessageInformationUpdatedFromServer = 2130968746;

			// aapt resource value: 0x7f0400ab
			public const int New_Work_Order = 2130968747;

			// aapt resource value: 0x7f0400ac
			public const int Offline_access = 2130968748;

			// aapt resource value: 0x7f0400ad
			public const int OverdueLabelText = 2130968749;

			// aapt resource value: 0x7f0400ae
			public const int Please_wait = 2130968750;

			// aapt resource value: 0x7f0400af
			public const int Reason = 2130968751;

			// aapt resource value: 0x7f0400b0
			public const int ReasonNotFilledInText = 2130968752;

			// aapt resource value: 0x7f0400b1
			public const int Regulatory_requirements = 2130968753;

			// aapt resource value: 0x7f0400b2
			public const int ResetPassword = 2130968754;

			// aapt resource value: 0x7f0400b3
			public const int RoomAreaNotFilledInText = 2130968755;

			// aapt resource value: 0x7f0400b4
			public const int SelectLocationHeadingWithLevel = 2130968756;

			// aapt resource value: 0x7f0400b5
			public const int Session_Timeout = 2130968757;

			// aapt resource value: 0x7f0400b6
			public const int SyncTitle = 2130968758;

			// aapt resource value: 0x7f0400b7
			public const int TaskInstanceNoteRequiredForSkipAlertMessage = 2130968759;

			// aapt resource value: 0x7f0400b8
			public const int TaskNotFilledInText = 2130968760;

			// aapt resource value: 0x7f0400b9
			public const int The_activityies_associated = 2130968761;

			// aapt resource value: 0x7f0400ba
			public const int Today = 2130968762;

			// aapt resource value: 0x7f0400bb
			public const int Today_s_date = 2130968763;

			// aapt resource value: 0x7f0400bc
			public const int Unable_to_load_location_instance = 2130968764;

			// aapt resource value: 0x7f0400bd
			public const int Unable_to_switch_workspace = 2130968765;

			// aapt resource value: 0x7f0400be
			public const int ViewWorkOrders_PageTitle = 2130968766;

			// aapt resource value: 0x7f0400bf
			public const int WhoProblemAssignedOtherQuestion = 2130968767;

			// aapt resource value: 0x7f0400c0
			public const int WorkOrderAssignedMessageFormat = 2130968768;

			// aapt resource value: 0x7f0400c1
			public const int WorkOrderAssignedTitle = 2130968769;

			// aapt resource value: 0x7f0400c2
			public const int WorkOrderDetailCategoryOtherQuestion = 2130968770;

			// aapt resource value: 0x7f0400c3
			public const int Work_Orders = 2130968771;

			// aapt resource value: 0x7f0400c4
			public const int You_must_have_a_network_connection = 2130968772;

			// aapt resource value: 0x7f0400c5
			public const int You_session_has_expired = 2130968773;

			// aapt resource value: 0x7f0400c6
			public const int apply = 2130968774;

			// aapt resource value: 0x7f0400c7
			public const int assetListAssetHeader = 2130968775;

			// aapt resource value: 0x7f0400c8
			public const int assetListProcedureHeader = 2130968776;

			// aapt resource value: 0x7f0400c9
			public const int cancel = 2130968777;

			// aapt resource value: 0x7f0400ca
			public const int completeWorkOrderMessage = 2130968778;

			// aapt resource value: 0x7f0400cb
			public const int completeWorkOrderTitle = 2130968779;

			// aapt resource value: 0x7f0400cc
			public const int confirmCompleteFailMessage = 2130968780;

			// aapt resource value: 0x7f0400cd
			public const int confirmCompleteFailTitle = 2130968781;

			// aapt resource value: 0x7f0400ce
			public const int confirmCompletionMessage = 2130968782;

			// aapt resource value: 0x7f0400cf
			public const int confirmCompletionTitle = 2130968783;

			// aapt resource value: 0x7f0400d0
			public const int confirmSyncMessage_deviceOffline = 2130968784;

			// aapt resource value: 0x7f0400d1
			public const int confirmSyncMessage_deviceOnline = 2130968785;

			// aapt resource value: 0x7f0400d2
			public const int confirmSyncMessage_lastSync = 2130968786;

			// aapt resource value: 0x7f0400d3
			public const int confirmSyncTitle = 2130968787;

			// aapt resource value: 0x7f0400d4
			public const int errorTitle = 2130968788;

			// aapt resource value: 0x7f0400d5
			public const int failed_to_load_instructions = 2130968789;

			// aapt resource value: 0x7f0400d6
			public const int forgotPasswordTitle = 2130968790;

			// aapt resource value: 0x7f0400d7
			public const int forgotPasswordUsernameInvalid = 2130968791;

			// aapt resource value: 0x7f0400d8
			public const int fragmentHeader_Assets = 2130968792;

			// aapt resource value: 0x7f0400d9
			public const int fragmentHeader_Logbook = 2130968793;

			// aapt resource value: 0x7f0400da
			public const int logout = 2130968794;

			// aapt resource value: 0x7f0400db
			public const int logoutNetworkConnectivityDialogMessage = 2130968795;

			// aapt resource value: 0x7f0400dc
			public const int logoutSynchronizationDialogMessage = 2130968796;

			// aapt resource value: 0x7f0400dd
			public const int menu_sync = 2130968797;

			// aapt resource value: 0x7f0400de
			public const int modifierDaySyncButton = 2130968798;

			// aapt resource value: 0x7f0400df
			public const int no = 2130968799;

			// aapt resource value: 0x7f0400e0
			public const int notCompleteProvideNarrative = 2130968800;

			// aapt resource value: 0x7f0400e1
			public const int ok = 2130968801;

			// aapt resource value: 0x7f0400e2
			public const int okay = 2130968802;

			// aapt resource value: 0x7f0400e3
			public const int save = 2130968803;

			// aapt resource value: 0x7f0400e4
			public const int selectADate = 2130968804;

			// aapt resource value: 0x7f0400e5
			public const int task = 2130968805;

			// aapt resource value: 0x7f0400e6
			public const int taskNotAssignedWarningMessage = 2130968806;

			// aapt resource value: 0x7f0400e7
			public const int taskNotAssignedWarningTitle = 2130968807;

			// aapt resource value: 0x7f0400e8
			public const int taskNotFoundOnList = 2130968808;

			// aapt resource value: 0x7f0400e9
			public const int taskNotFoundOnListTitle = 2130968809;

			// aapt resource value: 0x7f0400ea
			public const int task_due_label = 2130968810;

			// aapt resource value: 0x7f0400eb
			public const int task_overdue_label = 2130968811;

			// aapt resource value: 0x7f0400ec
			public const int text_alert = 2130968812;

			// aapt resource value: 0x7f0400ed
			public const int text_error = 2130968813;

			// aapt resource value: 0x7f0400ee
			public const int text_loading_ellipsis = 2130968814;

			// aapt resource value: 0x7f0400ef
			public const int text_loading_location_ellipsis = 2130968815;

			// aapt resource value: 0x7f0400f0
			public const int text_retrieve_location_details = 2130968816;

			// aapt resource value: 0x7f0400f1
			public const int time = 2130968817;

			// aapt resource value: 0x7f0400f2
			public const int unknownProvideNarrative = 2130968818;

			// aapt resource value: 0x7f0400f3
			public const int workOrderCompleteFailMessage = 2130968819;

			// aapt resource value: 0x7f0400f4
			public const int workOrderCompleteFailTitle = 2130968820;

			// aapt resource value: 0x7f0400f5
			public const int workOrderNotFoundOnList = 2130968821;

			// aapt resource value: 0x7f0400f6
			public const int workOrderNotFoundOnListTitle = 2130968822;

			// aapt resource value: 0x7f0400f7
			public const int workorder_hours_header = 2130968823;

			// aapt resource value: 0x7f0400f8
			public const int workorder_logbook_header = 2130968824;

			// aapt resource value: 0x7f0400f9
			public const int workorder_materials_header = 2130968825;

			// aapt resource value: 0x7f0400fa
			public const int yes = 2130968826;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}

		public partial class Style
		{

			// aapt resource value: 0x7f070002
			public const int Divider = 2131165186;

			// aapt resource value: 0x7f070003
			public const int FENVARENTheme = 2131165187;

			// aapt resource value: 0x7f070000
			public const int FENVARENTheme_NoTitleBar = 2131165184;

			// aapt resource value: 0x7f070001
			public const int FENVARENTheme_Splash = 2131165185;

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
