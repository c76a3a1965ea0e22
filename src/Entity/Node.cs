/*
 * Holds a Huffman tree node with a weight, a character key and an array of children, and orders
 * nodes by weight so that a list of them can be sorted.
 */
using System;

namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 哈夫曼树节点
    /// </summary>
    public class Node:IComparable
    {
        private Node[] children;
        private int weight;
        private char key;
        public Node[] Children
        {
            get { return this.children; }
            set { this.children = value; }
        }
        public int Weight
        {
            get { return this.weight; }
            set { this.weight = value; }
        }
        public char Key
        {
            get { return this.key; }
            set { this.key = value; }
        }
        public Node()
        { }
        public Node(int weight, char value)
        {
            this.Weight = weight;
            this.Key = value;
        }

        /// <summary>
        /// Sorts heaviest first: it returns 1 when the other node weighs more, so nodes weighing 3,
        /// 7 and 5 sort to 7, 5, 3.
        /// </summary>
        public int CompareTo(object obj)
        {
            Node node = obj as Node;
            if (node.Weight > this.Weight)
                return 1;
            else if (node.Weight < this.Weight)
                return -1;
            else
                return 0;
        }
    }

}
