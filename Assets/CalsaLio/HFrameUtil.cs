/*
 * Static helpers for Unity code: finding the loaded main script assembly, swapping adjacent list
 * items, trimming paths to bare names, and listing files under Assets by wildcard. Scene and audio
 * listings pass their patterns to the recursive folder search, which rewrites absolute paths as
 * Assets-relative ones. Array helpers flatten and rebuild 2D arrays with the first index varying
 * fastest.
 */
using System.Reflection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
namespace CalsaLio
{
	/// <summary>
	/// 自造的工具位置
	/// </summary>
    public static class HFrameUtil
    {
		/// <summary>
		/// Cache for CurrentProjectAssembly; stays null until a match is found, so a failed lookup
		/// is repeated on the next access.
		/// </summary>
		static Assembly _currentAssembly = null;
		public static Assembly CurrentProjectAssembly
		{
			get
			{
				if(_currentAssembly == null)
				{
					Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
					for(int i = 0;i < assemblys.Length;i ++)
					{
						// The trailing comma matches only the assembly named exactly
						// Assembly-CSharp, not names such as Assembly-CSharp-Editor.
						if(assemblys[i].FullName.StartsWith("Assembly-CSharp,",StringComparison.OrdinalIgnoreCase))
						{
							_currentAssembly = assemblys[i];
							break;
						}
					}
				}
				return _currentAssembly;
			}
		}
		/// <summary>
		/// Returns a new list with items UpIndex-1 and UpIndex swapped, e.g. [a,b,c] with UpIndex 2
		/// gives [a,c,b]; UpIndex below 1 or an empty list returns the same instance, and UpIndex
		/// must be below Count.
		/// </summary>
		public static List<T> PutUpList<T>(List<T> list,int UpIndex)
		{
			if(UpIndex < 1|| list.Count < 1)
			{
				return list;
			}

			var result = new List<T>();
			T Pre = list[UpIndex - 1];
			T current = list[UpIndex];
			for(int i = 0;i < list.Count;i ++)
			{
				if(i == UpIndex - 1)
				{
					result.Add(current);
					result.Add(Pre);
					// Skips index UpIndex, whose item was already added ahead of Pre.
					i++;
					continue;
				}
				result.Add(list[i]);
			}
			return result;
		}
		/// <summary>
		/// Keeps text after the last slash and drops from the last dot, e.g. "a\\b/song.v2.mp3"
		/// gives "song.v2"; with no slash, LastIndexOf gives -1 and the whole string is kept.
		/// </summary>
		public static string GetNameFromPath(string path)
        {
            path = path.Replace("\\", "/");
            var name = path.Substring(path.LastIndexOf("/")+1);
            if(name.Contains("."))
            {
                return name.Substring(0, name.LastIndexOf('.'));
            }
            return name;
        }
        public static List<string> GetAllScenes()
        {
           return GetAllAssets("*.unity");
        }
        public static string[] GetAllSongAssets()
        {
            var songsTypes = new []{ "*.aif", "*.wav", "*.mp3", "*.ogg" };
            var list = new ArrayList();
            foreach(var songType in songsTypes)
            {
                list.AddRange(GetAllAssets(songType));
            }
            return (string[])list.ToArray(typeof(string));
        }
        public static List<string> GetAllAssets(string pattern)
        {
            var files = Directory.GetFiles(Application.dataPath, pattern, SearchOption.AllDirectories);
            var re = new List<string>();
            foreach (var file in files)
            {
                // Cuts the dataPath prefix and prepends "Assets", e.g. dataPath /P/Assets and file
                // /P/Assets/Audio/x.wav give Assets/Audio/x.wav.
                var s = "Assets" + file.Replace(Application.dataPath, string.Empty).Replace("\\", "/");
                re.Add(s);
            }
            return re;
        }
        /// <summary>
        /// Unlike GetAllAssets, returns absolute paths.
        /// </summary>
        public static string[] GetAllAssetPaths(string pattern)
        {
            return Directory.GetFiles(Application.dataPath, pattern, SearchOption.AllDirectories);
        }

        /// <summary>
        /// 将二维数组转换成一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="twoDimension"></param>
        /// <returns></returns>
        public static T[] ConvertToOneDimension<T>(T[,] twoDimension)
        {
            int colLength = twoDimension.GetLength(0);
            int rowLength = twoDimension.GetLength(1);
            //转换后数组积数
            int length = colLength * rowLength;
            //转换后数组
            T[] oneArr = new T[length];
            //一维数组索引
            int i = 0;
            //数组索引求余结果，即所在列
            int remainder = 0;
            // Index i maps to [i % colLength, i / colLength]; for a [2,3] array, i = 3 reads
            // [1,1].
            for (; i < length; i++)
            {
                //所在列数
                remainder = i % colLength;
                //一维数组赋值
                oneArr[i] = twoDimension[remainder, (i - remainder) / colLength];
            }
            return oneArr;
        }

        /// <summary>
        /// 转换为二位数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arr"></param>
        /// <param name="cols"></param>
        /// <returns></returns>
        public static T[,] ConvertToTwoDimension<T>(T[] arr, int cols)
        {
            // Rows is length / cols rounded up, e.g. 7 items with cols 3 give 3 rows and two
            // default slots at the end; cols must be non-zero.
            int length = arr.Length;
            //算出余数
            int remainder = length % cols;
            //转换后二维数组最大行数
            int rows = (length - remainder) / cols + (remainder > 0 ? 1: 0);
            //转换后的二维数组
            var twoArr = new T[cols, rows];
            //求余数
            int r = 0;
            for (int i = 0; i < length; i++)
            {
                //获取列数
                r = i % cols;
                //填充二维数组
                twoArr[r, (i - r) / cols] = arr[i];
                
            }
            return twoArr;
        }

        /// <summary>
        /// Copies the overlapping region into a new array: growing leaves default cells, shrinking
        /// drops cells outside the new bounds.
        /// </summary>
        public static T[,] ExtendTwoDimension<T>(T[,] arr, int newWidth, int newHeight)
        {
            var oldWidth = arr.GetLength(0);
            var oldHeight = arr.GetLength(1);
            var newArr = new T[newWidth, newHeight];
            for (int i = 0; i < newWidth && i < oldWidth; i++)
            {
                for (int j = 0; j < newHeight && j < oldHeight; j++)
                {
                    newArr[i,j] = arr[i,j];
                }
            }

            return newArr;
        }
        public static T[] ExtendTwoDimension<T>(T[] arr,  int newWidth)
        {
            var oldWidth = arr.GetLength(0);
            var newArr = new T[newWidth];
            for (int i = 0; i < newWidth && i < oldWidth; i++)
            {
                newArr[i] = arr[i];
            }

            return newArr;
        }
	}
}
