/*
 * Checks ElementMapper, which maps values from a source element set onto a target set by a named
 * method. Set builds element sets from flat coordinate lists, and Map initialises a mapper for one
 * method and set pair and maps a ScalarSet through it. Expected values are traced from simple
 * geometry: distances for points and lines, containment for points and polygons, and shared area
 * or length for the weighted methods. The last test checks that a method unsupported for a pair of
 * element types is refused.
 */
using System;
using Fenbeno.OpenMI.Sdk.Backbone;
using Fenbeno.OpenMI.Sdk.Spatial;
using OpenMI.Standard;
using Xunit;

namespace OpenWeb.Tests
{
    public class ElementMapperTests
    {
        /// <summary>
        /// An element set with one element per coordinate list (x1, y1, x2, y2, ...).
        /// </summary>
        internal static ElementSet Set(ElementType type, params double[][] elements)
        {
            var set = new ElementSet("", type.ToString(), type, null);
            for (int e = 0; e < elements.Length; e++)
            {
                var element = new Element("e" + e);
                // Vertices are read in pairs with z set to 0; a list of odd length would read past
                // its end and throw.
                for (int i = 0; i < elements[e].Length; i += 2)
                    element.AddVertex(new Vertex(elements[e][i], elements[e][i + 1], 0));
                set.AddElement(element);
            }
            return set;
        }

        static double[] Map(string method, IElementSet source, IElementSet target, params double[] values)
        {
            var mapper = new ElementMapper();
            mapper.Initialise(method, source, target);
            return ((ScalarSet)mapper.MapValues(new ScalarSet(values))).data;
        }

        static double[] Square(double x0, double y0, double x1, double y1)
        {
            // The corners run (x0, y0), (x1, y0), (x1, y1), (x0, y1), which is counterclockwise
            // when x0 < x1 and y0 < y1.
            return new[] { x0, y0, x1, y0, x1, y1, x0, y1 };
        }

        [Fact]
        public void NearestAndInverseDistance()
        {
            var sources = Set(ElementType.XYPoint, new[] { 0.0, 0 }, new[] { 2.0, 0 });
            var targets = Set(ElementType.XYPoint, new[] { 0.5, 0 }, new[] { 2.0, 0 });

            // Target 0.5 is nearest to source 0, and target 2 sits on source 2.
            Assert.Equal(new[] { 10.0, 20 }, Map("Nearest", sources, targets, 10, 20));
            // Weights 1/0.5 = 2 and 1/1.5 give (2 × 10 + 20/1.5) / (2 + 1/1.5) = 12.5, while a
            // target sitting on a source takes that source's value, 20.
            Assert.Equal(new[] { 12.5, 20 }, Map("Inverse", sources, targets, 10, 20));

            var line = Set(ElementType.XYPolyLine, new[] { 0.0, 0, 0, 10 }, new[] { 5.0, 0, 5, 10 });
            var point = Set(ElementType.XYPoint, new[] { 4.0, 5 });
            // Point (4, 5) is 4 from the line at x = 0 and 1 from the line at x = 5, so it takes
            // 7.
            Assert.Equal(new[] { 7.0 }, Map("Nearest", line, point, 3, 7));
            Assert.Equal(new[] { 3.0 }, Map("Nearest", point, Set(ElementType.XYPolyLine, new[] { 0.0, 0, 0, 10 }), 3));

            var mapper = new ElementMapper();
            mapper.Initialise("Nearest", sources, targets);
            // Vector sets map as well, so target 1 takes source 1's vector (4, 5, 6).
            var vectors = (IVectorSet)mapper.MapValues(new VectorSet(new[] { new Vector(1, 2, 3), new Vector(4, 5, 6) }));
            Assert.Equal(2, vectors.Count);
            Assert.Equal(5, vectors.GetVector(1).YComponent);
        }

        [Fact]
        public void PointsInPolygonAndPolygonAtPoint()
        {
            var points = Set(ElementType.XYPoint, new[] { 0.5, 0.5 }, new[] { 0.2, 0.8 }, new[] { 3.0, 3 });
            var polygons = Set(ElementType.XYPolygon, Square(0, 0, 1, 1), Square(10, 10, 11, 11));

            // The first square holds the points valued 2 and 4, giving a mean of 3 and a sum of 6;
            // (3, 3) lies in neither square, and the second square, holding no point, gets
            // MissingValue.
            Assert.Equal(new[] { 3.0, ElementMapper.MissingValue }, Map("Mean", points, polygons, 2, 4, 100));
            Assert.Equal(new[] { 6.0, ElementMapper.MissingValue }, Map("Sum", points, polygons, 2, 4, 100));
            // Both points inside the first square take its 8, and (3, 3) lies in no polygon.
            Assert.Equal(new[] { 8.0, 8, ElementMapper.MissingValue }, Map("Value", polygons, points, 8, 9));
        }

        [Fact]
        public void SharedAreaAndLength()
        {
            var unit = Set(ElementType.XYPolygon, Square(0, 0, 1, 1));
            var wide = Set(ElementType.XYPolygon, Square(0.5, 0, 2.5, 1));

            // The overlap is 0.5. WeightedMean scales 8 by the share of the 2-wide target that is
            // covered, 8 × 0.5 / 2 = 2, and WeightedSum by the share of the unit source that lies
            // inside, 8 × 0.5 / 1 = 4.
            Assert.Equal(new[] { 2.0 }, Map("WeightedMean", unit, wide, 8));
            Assert.Equal(new[] { 4.0 }, Map("WeightedSum", unit, wide, 8));

            var lShape = Set(ElementType.XYPolygon, new[] { 0.0, 0, 2, 0, 2, 1, 1, 1, 1, 2, 0, 2 });
            var corners = Set(ElementType.XYPolygon, Square(0, 0, 2, 2), Square(1, 1, 2, 2));
            // The L has area 3 and covers 3 of the 2 × 2 square, so 4 × 3 / 4 = 3; the corner
            // square falls in the L's notch and shares nothing.
            Assert.Equal(new[] { 3.0, ElementMapper.MissingValue }, Map("WeightedMean", lShape, corners, 4));

            var line = Set(ElementType.XYPolyLine, new[] { -1.0, 0.5, 1, 0.5 });
            // Half of the 2-long line lies in the square, so WeightedSum gives 6 × 1 / 2 = 3 and
            // WeightedMean gives 6, while mapping from the square onto the line gives 8 × 1 / 2 =
            // 4.
            Assert.Equal(new[] { 3.0 }, Map("WeightedSum", line, unit, 6));
            Assert.Equal(new[] { 6.0 }, Map("WeightedMean", line, unit, 6));
            Assert.Equal(new[] { 4.0 }, Map("WeightedMean", unit, line, 8));
        }

        [Fact]
        public void UnknownMethodOrPairIsRefused()
        {
            var polygons = Set(ElementType.XYPolygon, Square(0, 0, 1, 1));
            // Nearest has no polygon-to-polygon form, and the message names both the method and
            // the type pair.
            var e = Assert.Throws<ArgumentException>(() => new ElementMapper().Initialise("Nearest", polygons, polygons));
            Assert.Contains("Nearest", e.Message);
            Assert.Contains("XYPolygon to XYPolygon", e.Message);
            Assert.Equal(new[] { "Fenbeno.Sdk.DataOperation.PolygonToPolygon.WeightedMean", "Fenbeno.Sdk.DataOperation.PolygonToPolygon.WeightedSum" },
                new ElementMapper().GetIDsForAvailableDataOperations(ElementType.XYPolygon, ElementType.XYPolygon));
        }
    }
}
