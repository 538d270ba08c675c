/*
 * Customer data shapes for the API: rows for lists, full and short detail views, request bodies,
 * and BaseResponse wrappers. The list wrapper carries customers with a count, and
 * CustomerSerializer carries a single customer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ralvito.Serializer
{
    /// <summary>
    /// One row of a customer list; Credit is a double here, while _CustomerSerializer stores credit
    /// as a long.
    /// </summary>
    public class _CustomerListInfoSerializer
    {
        public int ID { get; set; }
        public string FullName { get; set; }
        public string Mobile { get; set; }
        public double Credit { get; set; }
        public int Rfm { get; set; }
        public DateTime Create { get; set; }
        public string Address { get; set; }

    }


    /// <summary>
    /// List response envelope for customers.
    /// </summary>
    public class CustomerListSerializer : BaseResponse
    {
        public List<_CustomerListInfoSerializer> Customers { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Count comes from the caller and is never computed from Customers, so it can differ from
        /// Customers.Count; message, success and code go to BaseResponse.
        /// </summary>
        public CustomerListSerializer(List<_CustomerListInfoSerializer> customers, int count, string message, bool success, int code) : base(message, success, code)
        {
            Customers = customers;
            Count = count;
        }
    }

    /// <summary>
    /// Minimal customer body with only name, mobile and address.
    /// </summary>
    public class CustomerObject
    {
        public string FullName { get; set; }
        public string Mobile { get; set; }

        public string Address { get; set; }
    }

    /// <summary>
    /// Full customer detail; BirthDay is held as text and LastPurchase as a long number rather than
    /// a DateTime.
    /// </summary>
    public class _CustomerSerializer
    {
        public int ID { get; set; }
        public string FullName { get; set; }
        public string Mobile { get; set; }
        public bool IsSubscribe { get; set; }
        public long Credit { get; set; }
        public double Score { get; set; }
        public string BirthDay { get; set; }
        public string Address { get; set; }
        public string Code { get; set; }
        public string PostalCode { get; set; }
        public int RFM { get; set; }
        public long LastPurchase { get; set; }
    }

    /// <summary>
    /// Like the list row but without Address.
    /// </summary>
    public class _CustomerInfoSerializer
    {
        public int ID { get; set; }
        public string FullName { get; set; }
        public string Mobile { get; set; }
        public double Credit { get; set; }
        public int Rfm { get; set; }
        public DateTime Create { get; set; }
    }

    public class CustomerSerializer : BaseResponse
    {
        public _CustomerSerializer Customer { get; set; }
        /// <summary>
        /// Wraps one customer in the shared envelope and passes message, success and code to
        /// BaseResponse.
        /// </summary>
        public CustomerSerializer(_CustomerSerializer customer, string message, bool success, int code) : base(message, success, code) { Customer = customer; }
    }

    /// <summary>
    /// Customer body that adds Code, City, Province and Id to the fields of CustomerObject.
    /// </summary>
    public class CustomerObjectSerializer
    {
        public string FullName { get; set; }
        public string Mobile { get; set; }
        public string Code { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public int Id { get; set; }
    }
}
