/*
 * Encodes a string into a list of integer codes with LZW and decodes such a list back, both
 * starting from a base table: the string table given to the constructor, the byte table given to it
 * with each byte standing for the character of the same value, or, with no table, every character
 * standing for its own value. Each call copies that table into a fresh working dictionary, so calls
 * never change it and an instance can be reused. Decoding needs the same base table as encoding,
 * since new codes are numbered on from its largest value in the same order on both sides.
 */
using System.Collections.Generic;

namespace dordeDex.Common.Entity
{
    //////////////////////////////////////////////////////////////////////////
    /*
     *  保存文件名：Lzw.cs
     *  文件说明：Lzw压缩算法，包括编码和解码过程   
     *  功能：
     *      1.提供编码的方法
     *      2.提供解码的方法
    */
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// LZW算法，压缩
    /// </summary>
    public class LZW
    {
        /// <summary>
        /// 基础字典表
        /// </summary>
        Dictionary<string, int> myBaseDir;
        Dictionary<byte, int> myBaseByteDir;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LZW()
        {
            myBaseDir = new Dictionary<string, int>();
            for (int i = 0; i <= char.MaxValue; i++)
                myBaseDir.Add(((char)i).ToString(), i);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="myBaseDir">已存在的索引表</param>
        public LZW(Dictionary<string, int> myBaseDir)
        {
            this.myBaseDir = myBaseDir;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="myBaseByteDir">已存在的索引表</param>
        public LZW(Dictionary<byte, int> myBaseByteDir)
        {
            this.myBaseByteDir = myBaseByteDir;
            myBaseDir = new Dictionary<string, int>();
            foreach (KeyValuePair<byte, int> kvp in myBaseByteDir)
                myBaseDir.Add(((char)kvp.Key).ToString(), kvp.Value);
        }

        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="source">源文本</param>
        /// <returns>生成区间</returns>
        /// <example>
        /// LZW lzw = new LZW();
        ///  List&lt;int> lstCode = lzw.Compress("ABCABCABCABCABCABCABCABCABCABCABC");
        /// </example>
        public List<int> Compress(string source)
        {
            // New codes start one above the largest base code; with base {A:1, B:2} the first
            // added entry gets 3.
            int temVal = 0;
            List<int> lstCode = new List<int>();//输出次	
            Dictionary<string, int> myDir = new Dictionary<string, int>();//字典表
            if (myBaseDir != null)
            {
                foreach (KeyValuePair<string, int> kvp in myBaseDir)
                {
                    myDir.Add(kvp.Key, kvp.Value);
                    if (kvp.Value > temVal)
                        temVal = kvp.Value;
                }
            }
            temVal++;
            //初始化 w 为空   	
            string s = "";
            // Grows s while s plus the next character is known; otherwise it emits the code of s,
            // adds s plus that character as a new entry and restarts s at the character. With base
            // {A:1, B:2}, "ABAB" emits 1 and 2, adds AB=3 and BA=4, and ends holding AB.
            for (int i = 0; i < source.Length; i++)
            {
                //判断是否存在于字典表   		
                if (myDir.ContainsKey(s + source[i]))
                {
                    s = s + source[i];
                }
                else
                {
                    //将w相应的编码添加到输出   			
                    lstCode.Add(myDir[s]);
                    //添加新项to表  		
                    myDir.Add(s + source[i], temVal++);
                    //初始化w  		
                    s = source[i].ToString();
                }
            }
            // Flushes the last pending string, so "ABAB" ends as 1, 2, 3.
            if (myDir.ContainsKey(s))
            {
                lstCode.Add(myDir[s]);
            }
            myDir = null;
            return lstCode;
        }

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="destination">压缩后的区间</param>
        /// <returns> 压缩前数据</returns>
        ///<example>
        /// string strCode = lzw.Decompress(lstCode);
        /// </example>
        public string Decompress(List<int> destination)
        {
            int temVal = 0;
            string strSource = string.Empty;
            Dictionary<int, string> myDir = new Dictionary<int, string>();//字典表
            if (myBaseDir != null)
            {
                foreach (KeyValuePair<string, int> kvp in myBaseDir)
                {
                    myDir.Add(kvp.Value, kvp.Key);
                    if (kvp.Value > temVal)
                        temVal = kvp.Value;
                }
            }
            temVal++;
            string strBack = string.Empty;
            string temStr = string.Empty;
            // An oldKey of -1 marks that no code has been read yet, so the first code adds no
            // entry.
            int oldKey = -1;
            int key = -1;
            for (int i = 0; i < destination.Count; i++)
            {
                key = destination[i];
                //如果Key包含，那么
                if (myDir.ContainsKey(key))
                {
                    strBack = myDir[key];
                }
                else
                {
                    // A code not yet in the table is the one about to be added: the previous
                    // string plus its own first character, which temStr holds from the previous
                    // step.
                    strBack = myDir[oldKey] + temStr;
                }
                strSource += strBack;
                temStr = strBack[0].ToString();
                if (myDir.ContainsKey(oldKey))
                {
                    // Adds the previous string plus the first character of the current one,
                    // mirroring what Compress added; decoding 1, 2, 3 rebuilds AB=3 and BA=4 and
                    // yields "ABAB".
                    myDir.Add(temVal++, myDir[oldKey] + temStr);
                }
                oldKey = key;
            }
            myDir = null;
            return strSource;
        }
    }
}
