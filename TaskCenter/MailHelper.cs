using System.Net;
using System.Net.Mail;
using System.Text;

namespace TaskCenter
{
	public class MailHelper
	{
		public string mailFrom { get; set; }//设置发件人    
		public string[] mailToArray { get; set; }//收件人
		public string[] mailCcArray { get; set; }//抄送人
		public string mailSubject { get; set; }//主题
		public string mailBody { get; set; }//邮件内容
		public string mailPwd { get; set; }//邮箱登陆密码
		public string host { get; set; }//邮箱的SMTP服务器
		public bool isbodyHtml { get; set; }//是否将邮件正文视为 HTML
		public string[] attachmentsPath { get; set; }//附件
		//MailPriority.High 高优先级，MailPriority.Low 低优先级，MailPriority.Normal  一般优先级

		/// <summary>
		/// 发送邮件
		/// </summary>
		/// <param name="mp">邮件的优先级，分为 低、中、高三种</param>
		public string Send(MailPriority mp)
		{
			//实例化一个邮件类  
			MailMessage msg = new MailMessage();
			msg.From = new MailAddress(mailFrom);
			if (mailToArray != null)
			{
				foreach (string email in mailToArray)
				{
					msg.To.Add(new MailAddress(email));
				}
			}
			if (mailCcArray != null)
			{
				foreach (string email in mailCcArray)
				{
					// CC entries are added as plain strings, while To entries are built as
					// MailAddress objects first.
					msg.CC.Add(email);
				}
			}
			msg.Subject = mailSubject;//邮件标题    
			msg.Body = mailBody;//邮件内容    
			msg.SubjectEncoding = Encoding.UTF8;//邮件标题编码    
			msg.BodyEncoding = Encoding.UTF8;//邮件内容编码    
			msg.Priority = mp;//邮件优先级    
			msg.IsBodyHtml = isbodyHtml;//是否是HTML邮件    
			//添加附件  
			try
			{
				if (attachmentsPath != null && attachmentsPath.Length > 0)
				{
					Attachment attachment = null;
					foreach (string attachmentPath in attachmentsPath)
					{
						attachment = new System.Net.Mail.Attachment(attachmentPath);
						msg.Attachments.Add(attachment);
					}
				}
			}
			catch (System.Exception ex)
			{
				// Wraps any attachment failure, such as a missing file, with the inner exception's
				// text in the message; the attachments already opened are closed first.
				msg.Dispose();
				throw new System.Exception("添加附件时有错误:" + ex);
			}

			//构造一个Smtp邮件客户端实例    
			SmtpClient client = new SmtpClient();
			// Set before Credentials; the explicit NetworkCredential assigned next is the one
			// used.
			client.UseDefaultCredentials = true;
			client.Credentials = new NetworkCredential(mailFrom, mailPwd);//登陆Smtp服务器     

			client.Host = host;//Smtp服务器地址    
			client.Port = 25;//端口
			client.EnableSsl = false;//不使用SSL安全连接
			client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;//邮件的传送方法;
			// Limits the connection to one and keeps no idle connections on the service point.
			client.ServicePoint.MaxIdleTime = 0;
			client.ServicePoint.ConnectionLimit = 1;
			//发送邮件    
			try
			{
				client.Send(msg);
				// Result is a status string: "1:" on success, "0:" when an SmtpException occurs;
				// other exceptions propagate.
				return "1:Send成功";
			}
			catch (SmtpException ex)
			{
				return "0:Send失败";
			}
			finally
			{
				// Closes the attachment files and the connection on every path.
				msg.Dispose();
				client.Dispose();
			}
		}
	}
}
