/*
 * Serves entries 721 through 939 of a numbered string table, with one parameterless static
 * accessor per entry. Each accessor reads the CachedStrings slot whose index equals its own number
 * and returns that value when it is not null. Otherwise it passes the same number, a start offset
 * and a length to DecodeString and returns whatever that call produces. The start offsets form one
 * unbroken run: every entry begins exactly where the previous one ends, so the 219 entries cover
 * offsets 10521 up to 17456 exclusive, 6935 positions in all.
 */
namespace App
{
	internal partial class StringTable
	{
		/// <summary>
		/// Entry 721 opens the run at offset 10521. Its 28 positions end one short of 10549, which
		/// is where entry 722 begins.
		/// </summary>
		public static string LoadString721()
		{
			// The ?? operator calls DecodeString only when slot 721 holds null, and any non-null
			// value is returned unchanged. Whether a decoded result is written back into
			// CachedStrings is up to DecodeString, since nothing here stores it.
			return global::App.StringTable.CachedStrings[721] ?? global::App.StringTable.DecodeString(721, 10521, 28);
		}

		/// <summary>
		/// The three arguments follow one rule throughout the table: the first equals the method's
		/// number and the CachedStrings index, and the second equals the previous entry's offset
		/// plus its length (10521 + 28 = 10549).
		/// </summary>
		public static string LoadString722()
		{
			// If this length of 25 were changed, every later offset would have to move by the same
			// amount to keep the run unbroken. Entry 723 at 10574 relies on 10549 + 25.
			return global::App.StringTable.CachedStrings[722] ?? global::App.StringTable.DecodeString(722, 10549, 25);
		}

		/// <summary>
		/// Entry 723 spans 15 positions, from 10574 up to 10589, where entry 724 starts.
		/// </summary>
		public static string LoadString723()
		{
			return global::App.StringTable.CachedStrings[723] ?? global::App.StringTable.DecodeString(723, 10574, 15);
		}

		public static string LoadString724()
		{
			// The 11 positions here end at 10600, which is the start value passed by entry 725.
			return global::App.StringTable.CachedStrings[724] ?? global::App.StringTable.DecodeString(724, 10589, 11);
		}

		public static string LoadString725()
		{
			return global::App.StringTable.CachedStrings[725] ?? global::App.StringTable.DecodeString(725, 10600, 28);
		}

		/// <summary>
		/// Entry 726 occupies 10628 through 10646: 19 positions, followed by 727 at 10647.
		/// </summary>
		public static string LoadString726()
		{
			return global::App.StringTable.CachedStrings[726] ?? global::App.StringTable.DecodeString(726, 10628, 19);
		}

		public static string LoadString727()
		{
			return global::App.StringTable.CachedStrings[727] ?? global::App.StringTable.DecodeString(727, 10647, 18);
		}

		public static string LoadString728()
		{
			return global::App.StringTable.CachedStrings[728] ?? global::App.StringTable.DecodeString(728, 10665, 22);
		}

		public static string LoadString729()
		{
			return global::App.StringTable.CachedStrings[729] ?? global::App.StringTable.DecodeString(729, 10687, 11);
		}

		/// <summary>
		/// Entries 730 through 733 are short and close together (lengths 10, 9, 9, 9), so their
		/// offsets step through 10698, 10708, 10717 and 10726 before reaching 10735.
		/// </summary>
		public static string LoadString730()
		{
			return global::App.StringTable.CachedStrings[730] ?? global::App.StringTable.DecodeString(730, 10698, 10);
		}

		public static string LoadString731()
		{
			return global::App.StringTable.CachedStrings[731] ?? global::App.StringTable.DecodeString(731, 10708, 9);
		}

		public static string LoadString732()
		{
			return global::App.StringTable.CachedStrings[732] ?? global::App.StringTable.DecodeString(732, 10717, 9);
		}

		/// <summary>
		/// Entry 733 ends at 10726 + 9 = 10735, the offset that entry 734 passes.
		/// </summary>
		public static string LoadString733()
		{
			return global::App.StringTable.CachedStrings[733] ?? global::App.StringTable.DecodeString(733, 10726, 9);
		}

		public static string LoadString734()
		{
			return global::App.StringTable.CachedStrings[734] ?? global::App.StringTable.DecodeString(734, 10735, 12);
		}

		/// <summary>
		/// Entry 735 is one of the longer ones at 54 positions, and the jump it causes is visible
		/// in the next offset: 10747 + 54 = 10801.
		/// </summary>
		public static string LoadString735()
		{
			return global::App.StringTable.CachedStrings[735] ?? global::App.StringTable.DecodeString(735, 10747, 54);
		}

		public static string LoadString736()
		{
			return global::App.StringTable.CachedStrings[736] ?? global::App.StringTable.DecodeString(736, 10801, 27);
		}

		public static string LoadString737()
		{
			return global::App.StringTable.CachedStrings[737] ?? global::App.StringTable.DecodeString(737, 10828, 18);
		}

		public static string LoadString738()
		{
			return global::App.StringTable.CachedStrings[738] ?? global::App.StringTable.DecodeString(738, 10846, 39);
		}

		public static string LoadString739()
		{
			// Entry 739 covers 10885 to 10899. Entries 740 and 741 that follow both have length
			// 18, which gives offsets 10900 and 10918.
			return global::App.StringTable.CachedStrings[739] ?? global::App.StringTable.DecodeString(739, 10885, 15);
		}

		public static string LoadString740()
		{
			return global::App.StringTable.CachedStrings[740] ?? global::App.StringTable.DecodeString(740, 10900, 18);
		}

		public static string LoadString741()
		{
			return global::App.StringTable.CachedStrings[741] ?? global::App.StringTable.DecodeString(741, 10918, 18);
		}

		public static string LoadString742()
		{
			return global::App.StringTable.CachedStrings[742] ?? global::App.StringTable.DecodeString(742, 10936, 21);
		}

		/// <summary>
		/// Entries 743 and 744 both span 38, so 10957 + 38 = 10995 and 10995 + 38 = 11033. Two
		/// equal lengths do not make two equal entries, because the offsets differ.
		/// </summary>
		public static string LoadString743()
		{
			return global::App.StringTable.CachedStrings[743] ?? global::App.StringTable.DecodeString(743, 10957, 38);
		}

		public static string LoadString744()
		{
			return global::App.StringTable.CachedStrings[744] ?? global::App.StringTable.DecodeString(744, 10995, 38);
		}

		/// <summary>
		/// Entry 745 spans only 6 positions, 11033 up to 11039.
		/// </summary>
		public static string LoadString745()
		{
			return global::App.StringTable.CachedStrings[745] ?? global::App.StringTable.DecodeString(745, 11033, 6);
		}

		public static string LoadString746()
		{
			return global::App.StringTable.CachedStrings[746] ?? global::App.StringTable.DecodeString(746, 11039, 16);
		}

		public static string LoadString747()
		{
			return global::App.StringTable.CachedStrings[747] ?? global::App.StringTable.DecodeString(747, 11055, 51);
		}

		public static string LoadString748()
		{
			return global::App.StringTable.CachedStrings[748] ?? global::App.StringTable.DecodeString(748, 11106, 28);
		}

		public static string LoadString749()
		{
			return global::App.StringTable.CachedStrings[749] ?? global::App.StringTable.DecodeString(749, 11134, 24);
		}

		public static string LoadString750()
		{
			return global::App.StringTable.CachedStrings[750] ?? global::App.StringTable.DecodeString(750, 11158, 27);
		}

		public static string LoadString751()
		{
			return global::App.StringTable.CachedStrings[751] ?? global::App.StringTable.DecodeString(751, 11185, 15);
		}

		public static string LoadString752()
		{
			return global::App.StringTable.CachedStrings[752] ?? global::App.StringTable.DecodeString(752, 11200, 24);
		}

		/// <summary>
		/// Entry 753 has length 4: 11224 + 4 = 11228, the start of entry 754.
		/// </summary>
		public static string LoadString753()
		{
			return global::App.StringTable.CachedStrings[753] ?? global::App.StringTable.DecodeString(753, 11224, 4);
		}

		public static string LoadString754()
		{
			return global::App.StringTable.CachedStrings[754] ?? global::App.StringTable.DecodeString(754, 11228, 51);
		}

		/// <summary>
		/// Entry 755 spans 78 positions. The same length appears again at 758 and 759, each at its
		/// own offset: 11279, 11387 and 11465.
		/// </summary>
		public static string LoadString755()
		{
			return global::App.StringTable.CachedStrings[755] ?? global::App.StringTable.DecodeString(755, 11279, 78);
		}

		public static string LoadString756()
		{
			return global::App.StringTable.CachedStrings[756] ?? global::App.StringTable.DecodeString(756, 11357, 15);
		}

		public static string LoadString757()
		{
			return global::App.StringTable.CachedStrings[757] ?? global::App.StringTable.DecodeString(757, 11372, 15);
		}

		public static string LoadString758()
		{
			return global::App.StringTable.CachedStrings[758] ?? global::App.StringTable.DecodeString(758, 11387, 78);
		}

		/// <summary>
		/// Entry 759 ends at 11465 + 78 = 11543, where entry 760 begins with 21 positions.
		/// </summary>
		public static string LoadString759()
		{
			return global::App.StringTable.CachedStrings[759] ?? global::App.StringTable.DecodeString(759, 11465, 78);
		}

		public static string LoadString760()
		{
			return global::App.StringTable.CachedStrings[760] ?? global::App.StringTable.DecodeString(760, 11543, 21);
		}

		public static string LoadString761()
		{
			return global::App.StringTable.CachedStrings[761] ?? global::App.StringTable.DecodeString(761, 11564, 5);
		}

		/// <summary>
		/// Entry 762 takes 64 positions starting at 11569 and ends at 11633.
		/// </summary>
		public static string LoadString762()
		{
			return global::App.StringTable.CachedStrings[762] ?? global::App.StringTable.DecodeString(762, 11569, 64);
		}

		public static string LoadString763()
		{
			return global::App.StringTable.CachedStrings[763] ?? global::App.StringTable.DecodeString(763, 11633, 33);
		}

		/// <summary>
		/// Entry 764 is one of three entries with the smallest length in this range, 1; the others
		/// are 932 and 937. Its one position at 11666 is followed directly by entry 765 at 11667.
		/// </summary>
		public static string LoadString764()
		{
			return global::App.StringTable.CachedStrings[764] ?? global::App.StringTable.DecodeString(764, 11666, 1);
		}

		public static string LoadString765()
		{
			// Entry 765 spans 4, so 11667 + 4 = 11671 is the start passed by entry 766.
			return global::App.StringTable.CachedStrings[765] ?? global::App.StringTable.DecodeString(765, 11667, 4);
		}

		public static string LoadString766()
		{
			return global::App.StringTable.CachedStrings[766] ?? global::App.StringTable.DecodeString(766, 11671, 36);
		}

		public static string LoadString767()
		{
			return global::App.StringTable.CachedStrings[767] ?? global::App.StringTable.DecodeString(767, 11707, 27);
		}

		public static string LoadString768()
		{
			return global::App.StringTable.CachedStrings[768] ?? global::App.StringTable.DecodeString(768, 11734, 21);
		}

		/// <summary>
		/// Entries 768, 769 and 770 each span 21, giving offsets 11734, 11755 and 11776, and then
		/// 11797 for entry 771.
		/// </summary>
		public static string LoadString769()
		{
			return global::App.StringTable.CachedStrings[769] ?? global::App.StringTable.DecodeString(769, 11755, 21);
		}

		public static string LoadString770()
		{
			return global::App.StringTable.CachedStrings[770] ?? global::App.StringTable.DecodeString(770, 11776, 21);
		}

		public static string LoadString771()
		{
			return global::App.StringTable.CachedStrings[771] ?? global::App.StringTable.DecodeString(771, 11797, 27);
		}

		public static string LoadString772()
		{
			return global::App.StringTable.CachedStrings[772] ?? global::App.StringTable.DecodeString(772, 11824, 18);
		}

		public static string LoadString773()
		{
			return global::App.StringTable.CachedStrings[773] ?? global::App.StringTable.DecodeString(773, 11842, 18);
		}

		public static string LoadString774()
		{
			return global::App.StringTable.CachedStrings[774] ?? global::App.StringTable.DecodeString(774, 11860, 12);
		}

		public static string LoadString775()
		{
			return global::App.StringTable.CachedStrings[775] ?? global::App.StringTable.DecodeString(775, 11872, 15);
		}

		public static string LoadString776()
		{
			return global::App.StringTable.CachedStrings[776] ?? global::App.StringTable.DecodeString(776, 11887, 12);
		}

		public static string LoadString777()
		{
			return global::App.StringTable.CachedStrings[777] ?? global::App.StringTable.DecodeString(777, 11899, 15);
		}

		public static string LoadString778()
		{
			return global::App.StringTable.CachedStrings[778] ?? global::App.StringTable.DecodeString(778, 11914, 55);
		}

		/// <summary>
		/// Entry 779 spans 56, so its start of 11969 plus 56 gives 12025, the offset of entry 780.
		/// </summary>
		public static string LoadString779()
		{
			return global::App.StringTable.CachedStrings[779] ?? global::App.StringTable.DecodeString(779, 11969, 56);
		}

		/// <summary>
		/// Entries 780 and 781 both span 3 positions: 12025 to 12028, then 12028 to 12031.
		/// </summary>
		public static string LoadString780()
		{
			return global::App.StringTable.CachedStrings[780] ?? global::App.StringTable.DecodeString(780, 12025, 3);
		}

		public static string LoadString781()
		{
			return global::App.StringTable.CachedStrings[781] ?? global::App.StringTable.DecodeString(781, 12028, 3);
		}

		public static string LoadString782()
		{
			return global::App.StringTable.CachedStrings[782] ?? global::App.StringTable.DecodeString(782, 12031, 33);
		}

		public static string LoadString783()
		{
			return global::App.StringTable.CachedStrings[783] ?? global::App.StringTable.DecodeString(783, 12064, 30);
		}

		public static string LoadString784()
		{
			return global::App.StringTable.CachedStrings[784] ?? global::App.StringTable.DecodeString(784, 12094, 24);
		}

		/// <summary>
		/// Entry 785 covers 64 positions, from 12118 up to 12182.
		/// </summary>
		public static string LoadString785()
		{
			return global::App.StringTable.CachedStrings[785] ?? global::App.StringTable.DecodeString(785, 12118, 64);
		}

		public static string LoadString786()
		{
			return global::App.StringTable.CachedStrings[786] ?? global::App.StringTable.DecodeString(786, 12182, 12);
		}

		public static string LoadString787()
		{
			return global::App.StringTable.CachedStrings[787] ?? global::App.StringTable.DecodeString(787, 12194, 48);
		}

		public static string LoadString788()
		{
			return global::App.StringTable.CachedStrings[788] ?? global::App.StringTable.DecodeString(788, 12242, 38);
		}

		public static string LoadString789()
		{
			return global::App.StringTable.CachedStrings[789] ?? global::App.StringTable.DecodeString(789, 12280, 17);
		}

		public static string LoadString790()
		{
			return global::App.StringTable.CachedStrings[790] ?? global::App.StringTable.DecodeString(790, 12297, 10);
		}

		/// <summary>
		/// Entries 791, 794 and 795 all have length 56. Adjacent 794 and 795 sit back to back at
		/// 12407 and 12463, since 12407 + 56 = 12463.
		/// </summary>
		public static string LoadString791()
		{
			return global::App.StringTable.CachedStrings[791] ?? global::App.StringTable.DecodeString(791, 12307, 56);
		}

		public static string LoadString792()
		{
			return global::App.StringTable.CachedStrings[792] ?? global::App.StringTable.DecodeString(792, 12363, 23);
		}

		public static string LoadString793()
		{
			return global::App.StringTable.CachedStrings[793] ?? global::App.StringTable.DecodeString(793, 12386, 21);
		}

		public static string LoadString794()
		{
			return global::App.StringTable.CachedStrings[794] ?? global::App.StringTable.DecodeString(794, 12407, 56);
		}

		public static string LoadString795()
		{
			// Entry 795 ends at 12463 + 56 = 12519, where entry 796 starts with 12 positions.
			return global::App.StringTable.CachedStrings[795] ?? global::App.StringTable.DecodeString(795, 12463, 56);
		}

		public static string LoadString796()
		{
			return global::App.StringTable.CachedStrings[796] ?? global::App.StringTable.DecodeString(796, 12519, 12);
		}

		public static string LoadString797()
		{
			return global::App.StringTable.CachedStrings[797] ?? global::App.StringTable.DecodeString(797, 12531, 19);
		}

		public static string LoadString798()
		{
			return global::App.StringTable.CachedStrings[798] ?? global::App.StringTable.DecodeString(798, 12550, 19);
		}

		public static string LoadString799()
		{
			return global::App.StringTable.CachedStrings[799] ?? global::App.StringTable.DecodeString(799, 12569, 15);
		}

		/// <summary>
		/// Entry 800 starts at 12584 and spans 27, which puts entry 801 at 12611.
		/// </summary>
		public static string LoadString800()
		{
			return global::App.StringTable.CachedStrings[800] ?? global::App.StringTable.DecodeString(800, 12584, 27);
		}

		public static string LoadString801()
		{
			return global::App.StringTable.CachedStrings[801] ?? global::App.StringTable.DecodeString(801, 12611, 13);
		}

		public static string LoadString802()
		{
			return global::App.StringTable.CachedStrings[802] ?? global::App.StringTable.DecodeString(802, 12624, 19);
		}

		public static string LoadString803()
		{
			return global::App.StringTable.CachedStrings[803] ?? global::App.StringTable.DecodeString(803, 12643, 22);
		}

		/// <summary>
		/// Entry 804 spans 46 positions, 12665 through 12710.
		/// </summary>
		public static string LoadString804()
		{
			return global::App.StringTable.CachedStrings[804] ?? global::App.StringTable.DecodeString(804, 12665, 46);
		}

		public static string LoadString805()
		{
			return global::App.StringTable.CachedStrings[805] ?? global::App.StringTable.DecodeString(805, 12711, 31);
		}

		public static string LoadString806()
		{
			return global::App.StringTable.CachedStrings[806] ?? global::App.StringTable.DecodeString(806, 12742, 39);
		}

		public static string LoadString807()
		{
			return global::App.StringTable.CachedStrings[807] ?? global::App.StringTable.DecodeString(807, 12781, 15);
		}

		public static string LoadString808()
		{
			return global::App.StringTable.CachedStrings[808] ?? global::App.StringTable.DecodeString(808, 12796, 15);
		}

		public static string LoadString809()
		{
			return global::App.StringTable.CachedStrings[809] ?? global::App.StringTable.DecodeString(809, 12811, 30);
		}

		public static string LoadString810()
		{
			return global::App.StringTable.CachedStrings[810] ?? global::App.StringTable.DecodeString(810, 12841, 20);
		}

		public static string LoadString811()
		{
			return global::App.StringTable.CachedStrings[811] ?? global::App.StringTable.DecodeString(811, 12861, 11);
		}

		/// <summary>
		/// Entry 812 takes 7 positions: 12872 + 7 = 12879.
		/// </summary>
		public static string LoadString812()
		{
			return global::App.StringTable.CachedStrings[812] ?? global::App.StringTable.DecodeString(812, 12872, 7);
		}

		public static string LoadString813()
		{
			return global::App.StringTable.CachedStrings[813] ?? global::App.StringTable.DecodeString(813, 12879, 34);
		}

		public static string LoadString814()
		{
			return global::App.StringTable.CachedStrings[814] ?? global::App.StringTable.DecodeString(814, 12913, 43);
		}

		/// <summary>
		/// Entry 815 spans 67, moving the next start from 12956 to 13023.
		/// </summary>
		public static string LoadString815()
		{
			return global::App.StringTable.CachedStrings[815] ?? global::App.StringTable.DecodeString(815, 12956, 67);
		}

		public static string LoadString816()
		{
			return global::App.StringTable.CachedStrings[816] ?? global::App.StringTable.DecodeString(816, 13023, 60);
		}

		public static string LoadString817()
		{
			return global::App.StringTable.CachedStrings[817] ?? global::App.StringTable.DecodeString(817, 13083, 36);
		}

		public static string LoadString818()
		{
			return global::App.StringTable.CachedStrings[818] ?? global::App.StringTable.DecodeString(818, 13119, 51);
		}

		public static string LoadString819()
		{
			return global::App.StringTable.CachedStrings[819] ?? global::App.StringTable.DecodeString(819, 13170, 19);
		}

		public static string LoadString820()
		{
			return global::App.StringTable.CachedStrings[820] ?? global::App.StringTable.DecodeString(820, 13189, 21);
		}

		public static string LoadString821()
		{
			return global::App.StringTable.CachedStrings[821] ?? global::App.StringTable.DecodeString(821, 13210, 25);
		}

		public static string LoadString822()
		{
			return global::App.StringTable.CachedStrings[822] ?? global::App.StringTable.DecodeString(822, 13235, 34);
		}

		/// <summary>
		/// Entry 823 and entry 830 share length 58, and entry 824 and entry 831 share length 51.
		/// The pairs sit at different offsets (13269 and 13523; 13327 and 13581), so each call
		/// still reads its own range.
		/// </summary>
		public static string LoadString823()
		{
			return global::App.StringTable.CachedStrings[823] ?? global::App.StringTable.DecodeString(823, 13269, 58);
		}

		public static string LoadString824()
		{
			return global::App.StringTable.CachedStrings[824] ?? global::App.StringTable.DecodeString(824, 13327, 51);
		}

		public static string LoadString825()
		{
			return global::App.StringTable.CachedStrings[825] ?? global::App.StringTable.DecodeString(825, 13378, 27);
		}

		public static string LoadString826()
		{
			return global::App.StringTable.CachedStrings[826] ?? global::App.StringTable.DecodeString(826, 13405, 42);
		}

		public static string LoadString827()
		{
			return global::App.StringTable.CachedStrings[827] ?? global::App.StringTable.DecodeString(827, 13447, 17);
		}

		public static string LoadString828()
		{
			return global::App.StringTable.CachedStrings[828] ?? global::App.StringTable.DecodeString(828, 13464, 25);
		}

		public static string LoadString829()
		{
			return global::App.StringTable.CachedStrings[829] ?? global::App.StringTable.DecodeString(829, 13489, 34);
		}

		/// <summary>
		/// Entry 830 starts at 13523 and ends at 13581, which is the offset entry 831 passes.
		/// </summary>
		public static string LoadString830()
		{
			return global::App.StringTable.CachedStrings[830] ?? global::App.StringTable.DecodeString(830, 13523, 58);
		}

		public static string LoadString831()
		{
			return global::App.StringTable.CachedStrings[831] ?? global::App.StringTable.DecodeString(831, 13581, 51);
		}

		public static string LoadString832()
		{
			return global::App.StringTable.CachedStrings[832] ?? global::App.StringTable.DecodeString(832, 13632, 27);
		}

		public static string LoadString833()
		{
			return global::App.StringTable.CachedStrings[833] ?? global::App.StringTable.DecodeString(833, 13659, 42);
		}

		public static string LoadString834()
		{
			return global::App.StringTable.CachedStrings[834] ?? global::App.StringTable.DecodeString(834, 13701, 25);
		}

		public static string LoadString835()
		{
			return global::App.StringTable.CachedStrings[835] ?? global::App.StringTable.DecodeString(835, 13726, 16);
		}

		public static string LoadString836()
		{
			return global::App.StringTable.CachedStrings[836] ?? global::App.StringTable.DecodeString(836, 13742, 31);
		}

		public static string LoadString837()
		{
			return global::App.StringTable.CachedStrings[837] ?? global::App.StringTable.DecodeString(837, 13773, 40);
		}

		/// <summary>
		/// Entry 838 spans 70 positions, from 13813 up to 13883.
		/// </summary>
		public static string LoadString838()
		{
			return global::App.StringTable.CachedStrings[838] ?? global::App.StringTable.DecodeString(838, 13813, 70);
		}

		public static string LoadString839()
		{
			return global::App.StringTable.CachedStrings[839] ?? global::App.StringTable.DecodeString(839, 13883, 63);
		}

		public static string LoadString840()
		{
			return global::App.StringTable.CachedStrings[840] ?? global::App.StringTable.DecodeString(840, 13946, 33);
		}

		public static string LoadString841()
		{
			return global::App.StringTable.CachedStrings[841] ?? global::App.StringTable.DecodeString(841, 13979, 48);
		}

		public static string LoadString842()
		{
			return global::App.StringTable.CachedStrings[842] ?? global::App.StringTable.DecodeString(842, 14027, 20);
		}

		public static string LoadString843()
		{
			return global::App.StringTable.CachedStrings[843] ?? global::App.StringTable.DecodeString(843, 14047, 25);
		}

		public static string LoadString844()
		{
			return global::App.StringTable.CachedStrings[844] ?? global::App.StringTable.DecodeString(844, 14072, 34);
		}

		/// <summary>
		/// Entry 845 covers 64 positions: 14106 + 64 = 14170, the start of entry 846.
		/// </summary>
		public static string LoadString845()
		{
			return global::App.StringTable.CachedStrings[845] ?? global::App.StringTable.DecodeString(845, 14106, 64);
		}

		public static string LoadString846()
		{
			return global::App.StringTable.CachedStrings[846] ?? global::App.StringTable.DecodeString(846, 14170, 57);
		}

		public static string LoadString847()
		{
			return global::App.StringTable.CachedStrings[847] ?? global::App.StringTable.DecodeString(847, 14227, 27);
		}

		public static string LoadString848()
		{
			return global::App.StringTable.CachedStrings[848] ?? global::App.StringTable.DecodeString(848, 14254, 42);
		}

		public static string LoadString849()
		{
			return global::App.StringTable.CachedStrings[849] ?? global::App.StringTable.DecodeString(849, 14296, 12);
		}

		public static string LoadString850()
		{
			return global::App.StringTable.CachedStrings[850] ?? global::App.StringTable.DecodeString(850, 14308, 28);
		}

		public static string LoadString851()
		{
			return global::App.StringTable.CachedStrings[851] ?? global::App.StringTable.DecodeString(851, 14336, 37);
		}

		/// <summary>
		/// Entry 852 spans 61, so entry 853 begins at 14373 + 61 = 14434.
		/// </summary>
		public static string LoadString852()
		{
			return global::App.StringTable.CachedStrings[852] ?? global::App.StringTable.DecodeString(852, 14373, 61);
		}

		public static string LoadString853()
		{
			return global::App.StringTable.CachedStrings[853] ?? global::App.StringTable.DecodeString(853, 14434, 54);
		}

		public static string LoadString854()
		{
			return global::App.StringTable.CachedStrings[854] ?? global::App.StringTable.DecodeString(854, 14488, 30);
		}

		/// <summary>
		/// Entries 854 and 855 both span 30: 14488 to 14518, then 14518 to 14548.
		/// </summary>
		public static string LoadString855()
		{
			return global::App.StringTable.CachedStrings[855] ?? global::App.StringTable.DecodeString(855, 14518, 30);
		}

		public static string LoadString856()
		{
			return global::App.StringTable.CachedStrings[856] ?? global::App.StringTable.DecodeString(856, 14548, 45);
		}

		public static string LoadString857()
		{
			return global::App.StringTable.CachedStrings[857] ?? global::App.StringTable.DecodeString(857, 14593, 22);
		}

		public static string LoadString858()
		{
			return global::App.StringTable.CachedStrings[858] ?? global::App.StringTable.DecodeString(858, 14615, 54);
		}

		public static string LoadString859()
		{
			return global::App.StringTable.CachedStrings[859] ?? global::App.StringTable.DecodeString(859, 14669, 40);
		}

		public static string LoadString860()
		{
			return global::App.StringTable.CachedStrings[860] ?? global::App.StringTable.DecodeString(860, 14709, 49);
		}

		/// <summary>
		/// Entry 861 spans 73 positions, from 14758 up to 14831.
		/// </summary>
		public static string LoadString861()
		{
			return global::App.StringTable.CachedStrings[861] ?? global::App.StringTable.DecodeString(861, 14758, 73);
		}

		public static string LoadString862()
		{
			return global::App.StringTable.CachedStrings[862] ?? global::App.StringTable.DecodeString(862, 14831, 66);
		}

		/// <summary>
		/// Entries 863 and 864 both have length 42 and lie back to back: 14897 + 42 = 14939, and
		/// 14939 + 42 = 14981.
		/// </summary>
		public static string LoadString863()
		{
			return global::App.StringTable.CachedStrings[863] ?? global::App.StringTable.DecodeString(863, 14897, 42);
		}

		public static string LoadString864()
		{
			return global::App.StringTable.CachedStrings[864] ?? global::App.StringTable.DecodeString(864, 14939, 42);
		}

		public static string LoadString865()
		{
			return global::App.StringTable.CachedStrings[865] ?? global::App.StringTable.DecodeString(865, 14981, 57);
		}

		public static string LoadString866()
		{
			return global::App.StringTable.CachedStrings[866] ?? global::App.StringTable.DecodeString(866, 15038, 30);
		}

		public static string LoadString867()
		{
			return global::App.StringTable.CachedStrings[867] ?? global::App.StringTable.DecodeString(867, 15068, 49);
		}

		public static string LoadString868()
		{
			return global::App.StringTable.CachedStrings[868] ?? global::App.StringTable.DecodeString(868, 15117, 58);
		}

		/// <summary>
		/// Entry 869 spans 88, so the run moves from 15175 to 15263.
		/// </summary>
		public static string LoadString869()
		{
			return global::App.StringTable.CachedStrings[869] ?? global::App.StringTable.DecodeString(869, 15175, 88);
		}

		/// <summary>
		/// Entry 870 follows directly at 15263 and covers 81 positions, ending at 15344.
		/// </summary>
		public static string LoadString870()
		{
			return global::App.StringTable.CachedStrings[870] ?? global::App.StringTable.DecodeString(870, 15263, 81);
		}

		public static string LoadString871()
		{
			return global::App.StringTable.CachedStrings[871] ?? global::App.StringTable.DecodeString(871, 15344, 51);
		}

		public static string LoadString872()
		{
			return global::App.StringTable.CachedStrings[872] ?? global::App.StringTable.DecodeString(872, 15395, 66);
		}

		public static string LoadString873()
		{
			return global::App.StringTable.CachedStrings[873] ?? global::App.StringTable.DecodeString(873, 15461, 24);
		}

		public static string LoadString874()
		{
			return global::App.StringTable.CachedStrings[874] ?? global::App.StringTable.DecodeString(874, 15485, 28);
		}

		public static string LoadString875()
		{
			return global::App.StringTable.CachedStrings[875] ?? global::App.StringTable.DecodeString(875, 15513, 37);
		}

		public static string LoadString876()
		{
			return global::App.StringTable.CachedStrings[876] ?? global::App.StringTable.DecodeString(876, 15550, 61);
		}

		public static string LoadString877()
		{
			return global::App.StringTable.CachedStrings[877] ?? global::App.StringTable.DecodeString(877, 15611, 54);
		}

		public static string LoadString878()
		{
			return global::App.StringTable.CachedStrings[878] ?? global::App.StringTable.DecodeString(878, 15665, 30);
		}

		public static string LoadString879()
		{
			return global::App.StringTable.CachedStrings[879] ?? global::App.StringTable.DecodeString(879, 15695, 45);
		}

		public static string LoadString880()
		{
			return global::App.StringTable.CachedStrings[880] ?? global::App.StringTable.DecodeString(880, 15740, 51);
		}

		public static string LoadString881()
		{
			return global::App.StringTable.CachedStrings[881] ?? global::App.StringTable.DecodeString(881, 15791, 42);
		}

		public static string LoadString882()
		{
			return global::App.StringTable.CachedStrings[882] ?? global::App.StringTable.DecodeString(882, 15833, 60);
		}

		public static string LoadString883()
		{
			return global::App.StringTable.CachedStrings[883] ?? global::App.StringTable.DecodeString(883, 15893, 40);
		}

		/// <summary>
		/// Entry 884 spans 72 positions, 15933 up to 16005.
		/// </summary>
		public static string LoadString884()
		{
			return global::App.StringTable.CachedStrings[884] ?? global::App.StringTable.DecodeString(884, 15933, 72);
		}

		public static string LoadString885()
		{
			return global::App.StringTable.CachedStrings[885] ?? global::App.StringTable.DecodeString(885, 16005, 43);
		}

		public static string LoadString886()
		{
			return global::App.StringTable.CachedStrings[886] ?? global::App.StringTable.DecodeString(886, 16048, 23);
		}

		public static string LoadString887()
		{
			return global::App.StringTable.CachedStrings[887] ?? global::App.StringTable.DecodeString(887, 16071, 36);
		}

		public static string LoadString888()
		{
			return global::App.StringTable.CachedStrings[888] ?? global::App.StringTable.DecodeString(888, 16107, 20);
		}

		/// <summary>
		/// Entry 889 has the largest length in this range, 114. It starts at 16127 and ends at
		/// 16241, where entry 890 begins.
		/// </summary>
		public static string LoadString889()
		{
			// A length of 114 does not change the lookup path. The CachedStrings slot is checked
			// first, and DecodeString receives 889, 16127 and 114.
			return global::App.StringTable.CachedStrings[889] ?? global::App.StringTable.DecodeString(889, 16127, 114);
		}

		public static string LoadString890()
		{
			return global::App.StringTable.CachedStrings[890] ?? global::App.StringTable.DecodeString(890, 16241, 36);
		}

		/// <summary>
		/// Entry 891 spans 81 positions: 16277 + 81 = 16358.
		/// </summary>
		public static string LoadString891()
		{
			return global::App.StringTable.CachedStrings[891] ?? global::App.StringTable.DecodeString(891, 16277, 81);
		}

		/// <summary>
		/// Entry 892 spans 9, from 16358 to 16367.
		/// </summary>
		public static string LoadString892()
		{
			return global::App.StringTable.CachedStrings[892] ?? global::App.StringTable.DecodeString(892, 16358, 9);
		}

		public static string LoadString893()
		{
			return global::App.StringTable.CachedStrings[893] ?? global::App.StringTable.DecodeString(893, 16367, 39);
		}

		public static string LoadString894()
		{
			return global::App.StringTable.CachedStrings[894] ?? global::App.StringTable.DecodeString(894, 16406, 49);
		}

		public static string LoadString895()
		{
			return global::App.StringTable.CachedStrings[895] ?? global::App.StringTable.DecodeString(895, 16455, 34);
		}

		public static string LoadString896()
		{
			return global::App.StringTable.CachedStrings[896] ?? global::App.StringTable.DecodeString(896, 16489, 36);
		}

		public static string LoadString897()
		{
			return global::App.StringTable.CachedStrings[897] ?? global::App.StringTable.DecodeString(897, 16525, 10);
		}

		public static string LoadString898()
		{
			return global::App.StringTable.CachedStrings[898] ?? global::App.StringTable.DecodeString(898, 16535, 19);
		}

		public static string LoadString899()
		{
			return global::App.StringTable.CachedStrings[899] ?? global::App.StringTable.DecodeString(899, 16554, 14);
		}

		/// <summary>
		/// Entry 900 starts at 16568 with 13 positions, which puts entry 901 at 16581.
		/// </summary>
		public static string LoadString900()
		{
			return global::App.StringTable.CachedStrings[900] ?? global::App.StringTable.DecodeString(900, 16568, 13);
		}

		public static string LoadString901()
		{
			return global::App.StringTable.CachedStrings[901] ?? global::App.StringTable.DecodeString(901, 16581, 21);
		}

		public static string LoadString902()
		{
			return global::App.StringTable.CachedStrings[902] ?? global::App.StringTable.DecodeString(902, 16602, 19);
		}

		public static string LoadString903()
		{
			return global::App.StringTable.CachedStrings[903] ?? global::App.StringTable.DecodeString(903, 16621, 10);
		}

		public static string LoadString904()
		{
			return global::App.StringTable.CachedStrings[904] ?? global::App.StringTable.DecodeString(904, 16631, 8);
		}

		public static string LoadString905()
		{
			return global::App.StringTable.CachedStrings[905] ?? global::App.StringTable.DecodeString(905, 16639, 18);
		}

		/// <summary>
		/// Entry 906 has length 3: 16657 + 3 = 16660, the start of entry 907.
		/// </summary>
		public static string LoadString906()
		{
			return global::App.StringTable.CachedStrings[906] ?? global::App.StringTable.DecodeString(906, 16657, 3);
		}

		public static string LoadString907()
		{
			return global::App.StringTable.CachedStrings[907] ?? global::App.StringTable.DecodeString(907, 16660, 36);
		}

		public static string LoadString908()
		{
			return global::App.StringTable.CachedStrings[908] ?? global::App.StringTable.DecodeString(908, 16696, 21);
		}

		public static string LoadString909()
		{
			return global::App.StringTable.CachedStrings[909] ?? global::App.StringTable.DecodeString(909, 16717, 27);
		}

		public static string LoadString910()
		{
			return global::App.StringTable.CachedStrings[910] ?? global::App.StringTable.DecodeString(910, 16744, 66);
		}

		public static string LoadString911()
		{
			return global::App.StringTable.CachedStrings[911] ?? global::App.StringTable.DecodeString(911, 16810, 36);
		}

		public static string LoadString912()
		{
			return global::App.StringTable.CachedStrings[912] ?? global::App.StringTable.DecodeString(912, 16846, 66);
		}

		/// <summary>
		/// Entry 913 spans 84 positions, 16912 up to 16996.
		/// </summary>
		public static string LoadString913()
		{
			return global::App.StringTable.CachedStrings[913] ?? global::App.StringTable.DecodeString(913, 16912, 84);
		}

		public static string LoadString914()
		{
			return global::App.StringTable.CachedStrings[914] ?? global::App.StringTable.DecodeString(914, 16996, 54);
		}

		public static string LoadString915()
		{
			return global::App.StringTable.CachedStrings[915] ?? global::App.StringTable.DecodeString(915, 17050, 18);
		}

		public static string LoadString916()
		{
			return global::App.StringTable.CachedStrings[916] ?? global::App.StringTable.DecodeString(916, 17068, 36);
		}

		/// <summary>
		/// Entry 917 spans 5 positions, 17104 to 17109.
		/// </summary>
		public static string LoadString917()
		{
			return global::App.StringTable.CachedStrings[917] ?? global::App.StringTable.DecodeString(917, 17104, 5);
		}

		public static string LoadString918()
		{
			return global::App.StringTable.CachedStrings[918] ?? global::App.StringTable.DecodeString(918, 17109, 20);
		}

		public static string LoadString919()
		{
			return global::App.StringTable.CachedStrings[919] ?? global::App.StringTable.DecodeString(919, 17129, 7);
		}

		public static string LoadString920()
		{
			return global::App.StringTable.CachedStrings[920] ?? global::App.StringTable.DecodeString(920, 17136, 24);
		}

		public static string LoadString921()
		{
			return global::App.StringTable.CachedStrings[921] ?? global::App.StringTable.DecodeString(921, 17160, 22);
		}

		public static string LoadString922()
		{
			return global::App.StringTable.CachedStrings[922] ?? global::App.StringTable.DecodeString(922, 17182, 30);
		}

		public static string LoadString923()
		{
			return global::App.StringTable.CachedStrings[923] ?? global::App.StringTable.DecodeString(923, 17212, 33);
		}

		/// <summary>
		/// Entry 924 spans 7 and entry 925 spans 6: 17245 + 7 = 17252 and 17252 + 6 = 17258.
		/// </summary>
		public static string LoadString924()
		{
			return global::App.StringTable.CachedStrings[924] ?? global::App.StringTable.DecodeString(924, 17245, 7);
		}

		public static string LoadString925()
		{
			return global::App.StringTable.CachedStrings[925] ?? global::App.StringTable.DecodeString(925, 17252, 6);
		}

		public static string LoadString926()
		{
			return global::App.StringTable.CachedStrings[926] ?? global::App.StringTable.DecodeString(926, 17258, 12);
		}

		public static string LoadString927()
		{
			return global::App.StringTable.CachedStrings[927] ?? global::App.StringTable.DecodeString(927, 17270, 11);
		}

		/// <summary>
		/// Entry 928 has length 2, covering 17281 and 17282 before entry 929 starts at 17283.
		/// </summary>
		public static string LoadString928()
		{
			return global::App.StringTable.CachedStrings[928] ?? global::App.StringTable.DecodeString(928, 17281, 2);
		}

		public static string LoadString929()
		{
			return global::App.StringTable.CachedStrings[929] ?? global::App.StringTable.DecodeString(929, 17283, 16);
		}

		public static string LoadString930()
		{
			return global::App.StringTable.CachedStrings[930] ?? global::App.StringTable.DecodeString(930, 17299, 31);
		}

		public static string LoadString931()
		{
			return global::App.StringTable.CachedStrings[931] ?? global::App.StringTable.DecodeString(931, 17330, 41);
		}

		/// <summary>
		/// Entry 932 has length 1. Its single position at 17371 is followed directly by entry 933
		/// at 17372.
		/// </summary>
		public static string LoadString932()
		{
			return global::App.StringTable.CachedStrings[932] ?? global::App.StringTable.DecodeString(932, 17371, 1);
		}

		public static string LoadString933()
		{
			return global::App.StringTable.CachedStrings[933] ?? global::App.StringTable.DecodeString(933, 17372, 13);
		}

		/// <summary>
		/// Entry 934 spans 4: 17385 + 4 = 17389.
		/// </summary>
		public static string LoadString934()
		{
			return global::App.StringTable.CachedStrings[934] ?? global::App.StringTable.DecodeString(934, 17385, 4);
		}

		public static string LoadString935()
		{
			return global::App.StringTable.CachedStrings[935] ?? global::App.StringTable.DecodeString(935, 17389, 16);
		}

		public static string LoadString936()
		{
			return global::App.StringTable.CachedStrings[936] ?? global::App.StringTable.DecodeString(936, 17405, 6);
		}

		/// <summary>
		/// Entry 937 is the last length-1 entry, at 17411. Entry 938 therefore starts at 17412.
		/// </summary>
		public static string LoadString937()
		{
			return global::App.StringTable.CachedStrings[937] ?? global::App.StringTable.DecodeString(937, 17411, 1);
		}

		public static string LoadString938()
		{
			return global::App.StringTable.CachedStrings[938] ?? global::App.StringTable.DecodeString(938, 17412, 16);
		}

		/// <summary>
		/// Entry 939 closes this range. It starts at 17428 and spans 28, so the run ends at 17456.
		/// An entry added after it would need that value as its offset to keep the run unbroken.
		/// </summary>
		public static string LoadString939()
		{
			// As in every accessor here, the index 939 appears twice, once as the CachedStrings
			// index and once as DecodeString's first argument. The two must stay equal so that a
			// slot and its decoded range refer to the same entry.
			return global::App.StringTable.CachedStrings[939] ?? global::App.StringTable.DecodeString(939, 17428, 28);
		}
	}
}
