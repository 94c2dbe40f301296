/*
 * Builds a static lookup from part number to a PartInfo that carries the part's description, two
 * picture brushes and, for most numbers, a calculation object. PartsInfoList starts empty, so
 * InitPartsInfoList must be called before the table is read. G, PartInfo and the table are shared
 * static state.
 */
using System.Collections.Generic;
using MotorSelection.Definition.Class;
using MotorSelection.ComponentCalculation;

namespace MotorSelection
{
    public class DataInteraction
    {
        /// <summary>
        /// 重力加速度
        /// </summary>
        public static double G = 9.8067;

        public static void InitPartsInfoList()
        {
            PartsInfoList = new Dictionary<int, PartInfo>();
            for (var i = 0; i < PartInfo.Parts.Count; i++)
            {
                // Inside this loop, PartInfo.Parts refers to the static InstitutionalComponent
                // field, while new PartInfo names the type. Pictures are read from
                // PathPicture\Type\NN.jpg and NN-on.jpg, with the number padded to two digits, so
                // part 5 uses 05.jpg and 05-on.jpg.
                var partInfo = new PartInfo
                {
                    Component = PartInfo.Parts[i],
                    PicFilePath = MotorUtility.GetBrush(string.Format("{0}\\{1}\\{2:D2}.jpg", MotorUtility.PathPicture, PartInfo.Parts[i].Type, PartInfo.Parts[i].Num)),
                    PicSelectedFilePath = MotorUtility.GetBrush(string.Format("{0}\\{1}\\{2:D2}-on.jpg", MotorUtility.PathPicture, PartInfo.Parts[i].Type, PartInfo.Parts[i].Num)),
                };
                // Keys are part numbers, not list positions; a repeated Num makes Add throw.
                PartsInfoList.Add(PartInfo.Parts[i].Num, partInfo);
            }
            // Calculations are assigned by fixed number, so numbers 1 to 26 and 28 to 30 must all
            // exist in Parts, or the indexer throws. Part 27 gets no calculation object.
            PartsInfoList[1].Calculation = new ScrewLevel();
            PartsInfoList[2].Calculation = new VerticalScrew();
            PartsInfoList[3].Calculation = new ScrewNutHorizontalRotation();
            PartsInfoList[4].Calculation = new ScrewNutVerticalRotation();
            PartsInfoList[5].Calculation = new ConveyorLevel();
            PartsInfoList[6].Calculation = new ConveyorBeltVertical();
            PartsInfoList[7].Calculation = new RackRackLevel();
            PartsInfoList[8].Calculation = new RackAndPinionVertical();
            PartsInfoList[9].Calculation = new Coupling();
            PartsInfoList[10].Calculation = new Reducer();
            PartsInfoList[11].Calculation = new Gear();
            PartsInfoList[12].Calculation = new SynchronousToothedBelt();
            PartsInfoList[13].Calculation = new RackGearLevel();
            PartsInfoList[14].Calculation = new Screw();

            PartsInfoList[15].Calculation = new SingleCylindricalInertiaLoad();
            PartsInfoList[16].Calculation = new EccentricCylindricalInertiaLoad();
            PartsInfoList[17].Calculation = new MultiectionCylindricalInertiaLoad();
            PartsInfoList[18].Calculation = new PrismaticInertiaLoad();
            PartsInfoList[19].Calculation = new EccentricPrismInertiaLoad();
            PartsInfoList[20].Calculation = new RotatingExternalForceComponent();
            PartsInfoList[21].Calculation = new RotatingFrictionComponent();
            PartsInfoList[22].Calculation = new SingleLinearMotionLoad();
            PartsInfoList[23].Calculation = new VerticalLinearMotion();
            PartsInfoList[24].Calculation = new LinearMotionExternalForceComponent();
            PartsInfoList[25].Calculation = new LinearMotionFrictionComponent();
            PartsInfoList[26].Calculation = new RollerFeed();
            PartsInfoList[28].Calculation = new IndexingIndexingTable();
            PartsInfoList[29].Calculation = new RunningTrolley();
            PartsInfoList[30].Calculation = new InertiaDirectInput();
        }

        public static InstitutionalComponent PartInfo = new InstitutionalComponent();
        /// <summary>
        /// InitPartsInfoList replaces this with a fresh dictionary on each call, so references
        /// taken earlier keep the old table.
        /// </summary>
        public static Dictionary<int, PartInfo> PartsInfoList = new Dictionary<int, PartInfo>();
    }
}
