/*
 * Shape of an analysis result: a status code and message, the result data, the algorithm's name
 * and version, the study it belongs to, and a creation time. ResultDataModel groups three kinds of
 * output: named scalar statistics, named series of plain values, and named series of point
 * records. All collections start empty rather than null, except PointDataModel.Global, which stays
 * null until assigned.
 */
using System;
using System.Collections.Generic;

namespace ForcePlatform.Models
{
#nullable disable
    [Serializable]
    class ResultModel
    {
        public int Status { get; set; } = 0;
        public string Message { get; set; } = string.Empty;
        public ResultDataModel Result { get; set; } = new ResultDataModel();
        public string AlgorithmName { get; set; } = string.Empty;
        public string AlgorithmVersion { get; set; } = string.Empty;
        public string StudyID {  get; set; } = string.Empty;
        /// <summary>
        /// Formatted as text when the object is built, so a result keeps its construction time
        /// unless deserialization or a caller overwrites it.
        /// </summary>
        public string Date { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    [Serializable]
    public class ResultDataModel
    {
        public Dictionary<string, double> Statistics { get; set; } = new Dictionary<string, double>();           
        public List<SingleDataModel> SingleData { get; set; } = new List<SingleDataModel>();
        public List<PointDataModel> PointData { get; set; } = new List<PointDataModel>();
    }

    [Serializable]
    public class SingleDataModel
    {
        public string Name { get; set; } = string.Empty;               
        public List<double> Values { get; set; } = new List<double>();  
    }

    [Serializable]
    public class Point2DIntensity
    {
        public double? C { get; set; } = null;
        public double? R { get; set; } = null;
        public int I { get; set; } = 0;
    }

    [Serializable]
    public class PointDataModel
    {
        public string Name { get; set; } = string.Empty;                  
        public List<Point2DIntensity> Values { get; set; } = new List<Point2DIntensity>();
        public List<double> Global { get; set; } = null;
    }
#nullable restore
}
